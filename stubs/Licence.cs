// Stand-in for the licence component GARTENIA.Interop.Licence (a COM component that cannot be had here).
// Its licence server always refuses: no request is granted a licence.
namespace GARTENIA.Interop.Licence
{
	public enum tagErrors				{ licenceErrorOK = 0, licenceErrorNoServer = 5 }
	public enum tagLicenceEventInfos	{ licenceEventInfosReleased, licenceEventInfosConnectionLost, licenceEventInfosKicked, licenceEventInfosTimeEllapsed }

	public delegate void LicenceEventHandler( tagLicenceEventInfos licenceEventInfos );

	public class GARTENIALicence
	{
		private string						m_sServerName;
		private string						m_sServerInfo;

		public GARTENIALicence( int iLicenceType, int iModuleNumber, string sServerName, string sServerInfo )
		{
			LicenceType = iLicenceType;
			ModuleNumber = iModuleNumber;
			m_sServerName = sServerName;
			m_sServerInfo = sServerInfo;
		}

		public event LicenceEventHandler	LicenceEvent;
		public int							LicenceType { get; }
		public int							ModuleNumber { get; }

		public void GetLicenceServerInformation( ref string sServerName, ref string sServerInfo )
		{
			sServerName = m_sServerName;
			sServerInfo = m_sServerInfo;
		}

		// Ends the licence, as the licence server does.
		public void End( tagLicenceEventInfos licenceEventInfos ) { if( LicenceEvent != null ) LicenceEvent( licenceEventInfos ); }
	}

	public interface LicenceDistributer
	{
		tagErrors RequestLicence2( ref byte[] abyRequest, ref GARTENIALicence oLicence );
	}

	public class LicenceDistributerClass: LicenceDistributer
	{
		public tagErrors RequestLicence2( ref byte[] abyRequest, ref GARTENIALicence oLicence )
		{
			oLicence = null;
			return tagErrors.licenceErrorNoServer;
		}
	}
}
