/*
 * Lets a component add its setup to an OWIN app builder and be disposed.
 */
using System;
using Owin;

namespace PelriDex;

public interface IOwinHandler : IDisposable
{
  void AppendConfiguration(IAppBuilder app);
}
