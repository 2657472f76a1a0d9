/*
 * Declares a yes-or-no check of a login and password pair.
 */
namespace PelriDex;

public interface IAuthenticator
{
  bool CheckCredentials(string login, string password);
}
