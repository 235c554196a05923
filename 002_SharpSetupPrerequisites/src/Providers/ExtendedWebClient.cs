/*
 * A WebClient that applies its Timeout, in milliseconds and 20000 unless changed, to each request
 * it creates in GetWebRequest.
 */
using System;
using System.Net;

namespace SharpSetup.Prerequisites.Providers
{
  class ExtendedWebClient : WebClient
  {
    public int Timeout { get; set; }

    public ExtendedWebClient()
    {
      this.Timeout = 20000; // 20 seconds, see http://stackoverflow.com/questions/1725619/webclient-timeout
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
      WebRequest w = base.GetWebRequest(address);
      w.Timeout = Timeout;
      return w;
    }
  }
}
