/*
 * Holds a single username and password and returns them as a NetworkCredential for any host, port
 * and authentication type.
 */
using System.Net;
using System;

public class MyCredentials : ICredentialsByHost
{
  public NetworkCredential NetworkCredential;

  public MyCredentials(string username, string password)
  {
    NetworkCredential = new NetworkCredential(username, password);
  }

  public NetworkCredential GetCredential(string host, int port, string authType)
  {
    return NetworkCredential.GetCredential(new Uri("http://" + host + ":" + port), authType);
  }
}
