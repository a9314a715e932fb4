// Stand-in for WMI (System.Management, a part of the Windows host). It answers the one query
// "SELECT Name, VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3" with this machine's local disks,
// read from /proc/self/mountinfo: Name is the mount point without its trailing "/" (so the root is ""),
// VolumeSerialNumber the device number (major:minor).
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
	public class WqlObjectQuery
	{
		internal string						m_sQuery;

		public WqlObjectQuery( string sQuery ) { m_sQuery = sQuery; }
	}

	public class ManagementObject
	{
		private Dictionary<string, object>	m_oProperties = new Dictionary<string, object>();

		public object						this[ string sPropertyName ] { get{ return m_oProperties[sPropertyName]; } }

		internal ManagementObject( string sName, string sVolumeSerialNumber )
		{
			m_oProperties["Name"] = sName;
			m_oProperties["VolumeSerialNumber"] = sVolumeSerialNumber;
		}
	}

	public class ManagementObjectSearcher
	{
		private WqlObjectQuery				m_oQuery;

		public ManagementObjectSearcher( WqlObjectQuery oQuery ) { m_oQuery = oQuery; }

		public List<ManagementObject> Get()
		{
			if( m_oQuery.m_sQuery != "SELECT Name, VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3" )
				throw new NotSupportedException( m_oQuery.m_sQuery );
			List<ManagementObject>	aoDisks = new List<ManagementObject>();
			foreach( string sLine in File.ReadAllLines( "/proc/self/mountinfo" ) )
			{
				string[]	asFields = sLine.Split( ' ' );
				int			iSeparator = Array.IndexOf( asFields, "-" );
				if( asFields[iSeparator + 2].StartsWith( "/dev/" ) )
					aoDisks.Add( new ManagementObject( asFields[4].TrimEnd( '/' ), asFields[2] ) );
			}
			return aoDisks;
		}
	}
}
