/*
 * Requests module licences from a licence distributor and hands back a Garbage wrapper plus an
 * error code. The module number is encrypted into a 32-byte request. Every request is refused
 * until a derived class calls UnLock with the serial number of the volume that holds the system
 * directory.
 */
using System;
using GARTENIA.Interop.Licence;
using System.IO;
using System.Management;
using System.Security.Cryptography;

namespace GARTENIA.Interop.Wrapper.GarbageHandler
{
	/// <summary>
	/// Distributor error codes are cast straight into these values, so the numbers must match.
	/// </summary>
	public enum GarbageError
	{
		OK                      = 0,
		Unknown                 = 1,
		WrongInput              = 2,
		NoFile                  = 3,
		NoServerInformation     = 4,
		NoServer                = 5,
		UnknownModule           = 6,
		Max                     = 7,
		CorruptedFile           = 8,
		WrongComputerIDs        = 9,
		TimeEllapsed            = 10,
		RefusedForIPAddress     = 11
	}

	public class GarbageProvider
	{
		private LicenceDistributer	m_oLicenceDistributer = new LicenceDistributerClass();

		public GarbageProvider()
		{
			m_oLicenceDistributer = new LicenceDistributerClass();
		}

		/// <summary>
		/// The key and IV feed the AES-CBC encryptor; the IV is also sent in the request.
		/// </summary>
		private readonly static byte[] abyKey		= { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private readonly static byte[] abyIV		= { 0x62, 0x77, 0x30, 0x30, 0x47, 0x74, 0x4F, 0x6B, 0x33, 0x42, 0x72, 0x31, 0x6B, 0x62, 0x52, 0x4D };

		/// <summary>
		/// While locked, returns Unknown with a null oGarbage and contacts no server.
		/// </summary>
		public GarbageError CreateGarbage( int iModul, out Garbage oGarbage )
		{
			GarbageError		ErrorCode = GarbageError.Unknown;		
			oGarbage = null;
			if( m_iLock == 0 )
			{
				RijndaelManaged rjm = new RijndaelManaged(); 
				rjm.Mode = System.Security.Cryptography.CipherMode.CBC;
				// With the default 128-bit block and PKCS7 padding, the 4 input bytes plus 12
				// padding bytes give exactly 16 ciphertext bytes.
				MemoryStream stream = new MemoryStream(16);
				CryptoStream crstream = new CryptoStream(stream, rjm.CreateEncryptor(abyKey, abyIV), CryptoStreamMode.Write);
				BinaryWriter writer = new BinaryWriter(crstream);
				byte[] byten = new byte[4];
				// BitConverter uses machine byte order, so module 5 on a little-endian machine
				// becomes 05 00 00 00.
				Array.Copy(BitConverter.GetBytes(iModul), byten, 4);
				writer.Write(byten);
				// Closing the writer flushes the final padded block; it must happen before ToArray
				// or the ciphertext would be missing.
				writer.Close();  
				byte[] bytenew = new byte[32];
				Array.Copy(stream.ToArray(), bytenew, 16);
				// Bytes 0-15 hold the ciphertext and bytes 16-31 hold the IV.
				Array.Copy(abyIV, 0, bytenew, 16, 16);

				GARTENIALicence oLicence = null;
				tagErrors	tagError = m_oLicenceDistributer.RequestLicence2( ref bytenew, ref oLicence );
				if( tagError == tagErrors.licenceErrorOK )
				{
					// A success code with no licence is still treated as a failure.
					if( oLicence == null )
					{
						ErrorCode = GarbageError.Unknown;
					}
					else
					{
						oGarbage = new Garbage( oLicence );
						ErrorCode = GarbageError.OK;
					}
				}
				else
				{
					// For example, a distributor code whose numeric value is 5 becomes NoServer.
					ErrorCode = (GarbageError)tagError;
				}
			}
			return ErrorCode;
		}
		public bool	Lock
		{
			get
			{ 
				// Reports false both when unlocked (0) and after a failed unlock (-1), yet
				// CreateGarbage accepts only 0.
				if( m_iLock == 1 ) return true; 
				return false; 
			} 
		}

		protected void UnLock( string sUnLock )
		{
			string sSystemDirectory = System.Environment.SystemDirectory;

			// DriveType 3 selects local fixed disks.
			WqlObjectQuery oQuery = new WqlObjectQuery("SELECT Name, VolumeSerialNumber FROM Win32_LogicalDisk WHERE DriveType=3");
			ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oQuery);
			foreach( ManagementObject oManagementObject in oManagementObjectSearcher.Get() ) 
			{
				string	sName = oManagementObject["Name"].ToString();
				// Matches the drive name against the start of the system directory,
				// case-insensitively; for example, "C:" matches "C:\Windows\system32".
				if( String.Compare( sName, sSystemDirectory.Substring(0,sName.Length), true ) == 0 )
				{
					// If no disk matches, the lock keeps its previous value.
					if( String.Compare( oManagementObject["VolumeSerialNumber"].ToString(), sUnLock, true ) == 0 )
						m_iLock = 0;
					else
						m_iLock = -1;
					break;
				}
			}
		}

		private const int	LOCK = 1;
		/// <summary>
		/// Starts locked.
		/// </summary>
		private int	m_iLock = LOCK;

	}
}
