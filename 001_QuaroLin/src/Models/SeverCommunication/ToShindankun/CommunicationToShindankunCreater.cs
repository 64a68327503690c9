/*
 * Factory that gives each caller a new CommunicationToShindankunServer, passing the optional proxy
 * and server URL through unchanged.
 */
using System.Net;
using QuaroLin.SeverCommunication.Common;
using QuaroLin.SeverCommunication.ToShindankun;

namespace QuaroLin.Models.SeverCommunication.ToShindankun
{
    public class CommunicationToShindankunCreater : ICommunicationToShindankunCreater
    {

        private string TestServerURL { get; set; }
        public QuaroLin.SeverCommunication.ToShindankun.ICommunicationToShindankunServer Create(IWebProxy webProxy= null, string serverURL = null)
        {
            return new CommunicationToShindankunServer(webProxy, serverURL);
        }
    }
}
