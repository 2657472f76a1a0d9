/*
 * Carries an extension's new call state as event data; the number and call id start empty and are
 * filled in afterward.
 */
using System;

namespace PelriDex;

public class CallStateChangedEventArgs : EventArgs
{
  public CallStateChangedEventArgs(string extension, string state)
  {
    Extension = extension;
    State = state;
    Number = String.Empty;
    CallId = String.Empty;
  }
  public string Extension { get; private set; }
  public string State { get; private set; }
  public string Number { get; set; }
  public string CallId { get; set; }
}
