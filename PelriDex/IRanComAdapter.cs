/*
 * Declares call commands that each act on an extension, plus an event that reports each call state
 * change with its extension and state.
 */
using System;

namespace PelriDex;

public interface IRanComAdapter : IDisposable
{
  event EventHandler<CallStateChangedEventArgs> CallStateChanged;
  void MakeCallFromExt(string extension, string destNumber);
  void AnswerCallOnExt(string extension);
  void DropCallOnExt(string extension);
  void TransferCallFromExt(string extension, string destNumber);
  void OpenLine(string extension);
  void CompleteTransfer(string extension);
}
