/*
 * Wraps a licence object obtained from the licence distributor and turns its licence events into
 * an Invalid event that carries a reason. It also exposes the licence type, module number and
 * server details. Instances are created only inside the assembly, by the provider.
 */
using System;
using GARTENIA.Interop.Licence;
namespace GARTENIA.Interop.Wrapper.GarbageHandler
{
	public class InvalidEventArgs: EventArgs
	{
		/// <summary>
		/// Holds Released until the constructor replaces it with the reason it is given.
		/// </summary>
		private InvalidInfo					m_invalidInfo = InvalidInfo.Released;

		internal InvalidEventArgs( InvalidInfo invalidInfo )
		{
			m_invalidInfo = invalidInfo;
		}

		public InvalidInfo					Info { get{ return m_invalidInfo; } }
	}

	public enum	GarbageType					{ Standard, Client }
	public enum	InvalidInfo					{ TimeEllapsed, ConnectionLost, Released, Kicked }

	public class Garbage
	{
		public delegate void				InvalidEventHandler( object sender, InvalidEventArgs e );
		public event InvalidEventHandler	Invalid;

		/// <summary>
		/// The null check means that with no subscribers the event is dropped and nothing is
		/// thrown; the sender is always this wrapper.
		/// </summary>
		protected virtual void				OnInvalid( InvalidEventArgs e ) { if( Invalid != null ) Invalid( this, e ); }

		/// <summary>
		/// Maps each licence event code to a reason; any code not listed here, including a plain
		/// release, is reported as Released.
		/// </summary>
		private void OnInvalidCallback( tagLicenceEventInfos licenceEventInfos ) 
		{
			InvalidInfo	invalidInfo = InvalidInfo.Released;
			switch( licenceEventInfos ) 
			{
				case( tagLicenceEventInfos.licenceEventInfosConnectionLost ):	invalidInfo = InvalidInfo.ConnectionLost;	break;
				case( tagLicenceEventInfos.licenceEventInfosKicked ):			invalidInfo = InvalidInfo.Kicked;			break;
				case( tagLicenceEventInfos.licenceEventInfosTimeEllapsed ):		invalidInfo = InvalidInfo.TimeEllapsed;		break;
				default:														invalidInfo = InvalidInfo.Released;			break;
			}
			OnInvalid( new InvalidEventArgs( invalidInfo ) );
		}

		private GARTENIALicence					m_oLicence;

		internal Garbage( GARTENIALicence oLicence )
		{
			m_oLicence = oLicence;
			// The licence now holds a delegate that references this wrapper, so events reach it
			// for as long as the licence raises them.
			m_oLicence.LicenceEvent += new LicenceEventHandler( OnInvalidCallback );
		}

		/// <summary>
		/// The cast depends on the licence type's numeric values matching Standard = 0 and Client =
		/// 1.
		/// </summary>
		public GarbageType					Type { get{ return (GarbageType)m_oLicence.LicenceType; } }
		public int							Modul { get{ return m_oLicence.ModuleNumber; } }

		public string						ServerName 
		{ 
			get
			{
				string						sServerName = String.Empty;
				string						sServerInfo = String.Empty;

				// Each read of either property makes a new server query; both strings come back
				// from one call, and ServerIP returns the second.
				m_oLicence.GetLicenceServerInformation( ref sServerName, ref sServerInfo );

				return sServerName;
			} 
		}

		public string						ServerIP 
		{ 
			get
			{
				string						sServerName = String.Empty;
				string						sServerInfo = String.Empty;

				m_oLicence.GetLicenceServerInformation( ref sServerName, ref sServerInfo );

				return sServerInfo;
			} 
		}
	}
}
