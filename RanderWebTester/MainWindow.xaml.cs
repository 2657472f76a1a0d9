/*
 * Code-behind for the main window, which wires one shared TestRancomAdapter both into the
 * RanderWebBuilder, through a test fabric, and into the window's view model, so calls and events
 * appear in the UI.
 */
using System.ComponentModel;
using System.Windows;
using PelriDex;

namespace RanderWebTester
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly RanderWebBuilder _randerWeb;
        private readonly TestRancomAdapter _rancom = new TestRancomAdapter();

        public MainWindow()
        {
            InitializeComponent();
            var rancomFabric = new TestRanderWebFabric(_rancom);
            _randerWeb = RanderWebBuilder.Create(rancomFabric);
            DataContext = new TestRancomAdapterVm(_rancom);
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Disposes the builder when the window closes.
            _randerWeb.Dispose();
        }
    }
}
