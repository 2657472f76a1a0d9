/*
 * View model for the tester window. Extension, State and PhoneNumber are inputs. One command fires
 * a call state change on the adapter with those values, and another copies the adapter's
 * subscriber count into a property that raises change notification. CalledMethods passes the
 * watcher's log straight through. Because the watcher is created in the constructor, this object
 * must be built on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using RanderWebTester.View.ViewModel;

namespace RanderWebTester
{
    internal class TestRancomAdapterVm:INotifyPropertyChanged, IDisposable
    {
        private readonly Lazy<ICommand> _fireCallStateChangedCommand;
        private readonly Lazy<ICommand> _updateStateChangedSubscribersCountCommand;
        private readonly TestRancomAdapter _rancomAdapter;
        private int _stateChangedSubscribersCount;
        private readonly CalledMethodsWatcher _calledMethodsWatcher;
        /// <summary>
        /// Offers six state strings for selection. State itself accepts any string.
        /// </summary>
        private static readonly List<string> CallStatesList = new List<string>() 
        { 
            "state_idle", 
            "state_connected", 
            "state_ringing", 
            "state_dialing", 
            "state_busy", 
            "state_hold"
        };

        public event PropertyChangedEventHandler PropertyChanged;

        public TestRancomAdapterVm(TestRancomAdapter rancomAdapter)
        {
            _rancomAdapter = rancomAdapter;
            _calledMethodsWatcher = new CalledMethodsWatcher(_rancomAdapter);
            // Each command is built on the first read of its property and reused after that.
            _fireCallStateChangedCommand = CreateLazyCommand(OnFireCallStateChangedCommand);
            _updateStateChangedSubscribersCountCommand = CreateLazyCommand(OnUpdateStateChangedSubscribersCount);
            Extension = "107";
            PhoneNumber = "89000000000";
        }

        public string Extension { get; set; }
        /// <summary>
        /// State is null until the user sets it, so firing earlier sends a null state.
        /// </summary>
        public string State { get; set; }
        public string PhoneNumber { get; set; }

        public IEnumerable<string> CallStates
        {
            get
            {
                return CallStatesList;
            }
        }

        public ReadOnlyObservableCollection<string> CalledMethods
        {
            get
            {
                return _calledMethodsWatcher.CalledMethods;
            }
        }

        public int StateChangedSubscribersCount
        {
            get
            {
                return _stateChangedSubscribersCount;
            }

            private set
            {
                // Equal values are ignored, so PropertyChanged fires only on a real change.
                if (value == _stateChangedSubscribersCount)
                    return;
                _stateChangedSubscribersCount = value;
                OnPropertyChanged();
            }
        }

        public ICommand FireCallStateChangedCommand
        {
            get { return _fireCallStateChangedCommand.Value; }
        }

        public ICommand UpdateStateChangedSubscribersCountCommand
        {
            get { return _updateStateChangedSubscribersCountCommand.Value; }
        }

        private void OnFireCallStateChangedCommand()
        {
            _rancomAdapter.FireCallStateChanged(Extension, State, PhoneNumber);
        }

        private void OnUpdateStateChangedSubscribersCount()
        {
            // The count is read only when this command runs. Later attach or detach calls are not
            // reflected until it runs again.
            StateChangedSubscribersCount = _rancomAdapter.SubscribersCount;
        }

        /// <summary>
        /// Wraps a parameterless action in a RelayCommand that ignores the command parameter.
        /// </summary>
        private static Lazy<ICommand> CreateLazyCommand(Action onCommandAction)
        {
            return new Lazy<ICommand>(() => new RelayCommand(_ =>
            {
                onCommandAction();
            }));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only detaches the watcher from the adapter.
        /// </summary>
        public void Dispose()
        {
            _calledMethodsWatcher.Dispose();
        }
    }
}
