/*
 * Gives a server client. The proxy and the server address may both be null, and callers pass them
 * straight through.
 */
using System.Net;
using QuaroLin.SeverCommunication.ToShindankun;

namespace QuaroLin.Models.SeverCommunication.ToShindankun
{
    public interface ICommunicationToShindankunCreater
    {
        ICommunicationToShindankunServer Create(IWebProxy webProxy = null, string serverURL = null);
    }
}
