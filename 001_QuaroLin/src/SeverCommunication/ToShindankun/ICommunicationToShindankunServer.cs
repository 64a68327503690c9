/*
 * The diagnosis server's operations. QueryCheckedAsync gives the driver's support answer, and
 * PostDiagnosisDataAsync reports whether the server accepted an upload. Each operation takes an
 * optional token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ProductResearch;
using Rendatix.AppDevKit.Query2.LibraryInterface.ETC.Diagnosis;

namespace QuaroLin.SeverCommunication.ToShindankun
{
    public interface ICommunicationToShindankunServer
    {
        Task<bool> PostDiagnosisDataAsync(DiagnosisData diagnosisData, CancellationToken? cancelleationToken = null);
        Task<DriverList> QueryCheckedDriverListAsync(IEnumerable<string> driverNameList, CancellationToken? cancelleationToken = null);
        Task<bool> QueryCheckedAsync(string driverName, CancellationToken? cancelleationToken = null);
        Task<bool> CanCommunicationAsync(CancellationToken? cancelleationToken = null);
    }
}
