using System.Management;
using GARTENIA.Interop.Licence;
using GARTENIA.Interop.Wrapper.GarbageHandler;
using Xunit;

public class Tests
{
	class Provider: GarbageProvider
	{
		public Provider( string sUnLock ) { if( sUnLock != null ) UnLock( sUnLock ); }
	}

	/// <summary>
	/// Name is the mount point with its trailing slash trimmed, so the root "/" matches "". With no
	/// root entry, Find returns null and the indexer throws.
	/// </summary>
	static string RootSerial()
	{
		WqlObjectQuery	oQuery = new WqlObjectQuery( "SELECT Name, VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3" );
		return (string)new ManagementObjectSearcher( oQuery ).Get().Find( o => (string)o["Name"] == "" )["VolumeSerialNumber"];
	}

	[Theory]
	[InlineData( false, null, true, GarbageError.Unknown )]
	[InlineData( false, "0:0", false, GarbageError.Unknown )]
	[InlineData( true, null, false, GarbageError.NoServer )]
	public void CreateGarbageAnswersByLock( bool bRootSerial, string sUnLock, bool bLock, GarbageError expected )
	{
		Provider	oProvider = new Provider( bRootSerial ? RootSerial() : sUnLock );
		Garbage		oGarbage;
		Assert.Equal( expected, oProvider.CreateGarbage( 3, out oGarbage ) );
		Assert.Equal( bLock, oProvider.Lock );
		Assert.Null( oGarbage );
	}

	[Fact]
	public void GarbageReportsItsLicence()
	{
		Garbage	oGarbage = new Garbage( new GARTENIALicence( 1, 7, "licences", "127.0.0.1" ) );
		Assert.Equal( GarbageType.Client, oGarbage.Type );
		Assert.Equal( 7, oGarbage.Modul );
		Assert.Equal( "licences", oGarbage.ServerName );
		Assert.Equal( "127.0.0.1", oGarbage.ServerIP );
	}

	[Theory]
	[InlineData( tagLicenceEventInfos.licenceEventInfosConnectionLost, InvalidInfo.ConnectionLost )]
	[InlineData( tagLicenceEventInfos.licenceEventInfosKicked, InvalidInfo.Kicked )]
	[InlineData( tagLicenceEventInfos.licenceEventInfosTimeEllapsed, InvalidInfo.TimeEllapsed )]
	[InlineData( tagLicenceEventInfos.licenceEventInfosReleased, InvalidInfo.Released )]
	public void EndedLicenceRaisesInvalid( tagLicenceEventInfos licenceEventInfos, InvalidInfo expected )
	{
		GARTENIALicence	oLicence = new GARTENIALicence( 0, 7, "licences", "127.0.0.1" );
		Garbage			oGarbage = new Garbage( oLicence );
		// Counting raises lets the test require exactly one Invalid per End, not merely a matching
		// Info.
		int				iRaised = 0;
		oGarbage.Invalid += ( sender, e ) => { iRaised++; Assert.Equal( expected, e.Info ); };
		oLicence.End( licenceEventInfos );
		Assert.Equal( 1, iRaised );
	}
}
