/*
 * Declares the value types and the authentication-handler contract for a cloud storage account.
 * These are folder and login enums, an authentication result, quota figures and user details.
 */
using System;
using System.Windows.Threading;
using System.Security.AccessControl;
using System.Windows;

namespace TelvoRo.CloudStorage
{
	public enum KnownFolder
	{
		Root,
		Share,
		Trash,
		MyDocuments,
		MyPhotos,
		PublicDocuments,
		CameraRoll
	}

	public enum LoginStatus
	{
		success,
		error,
		cancel,
		ignore
	}

	public struct AuthStatus
	{
		/// <summary>
		/// LoginStatus and this nested Result list the same four names in the same order, so their
		/// int values line up.
		/// </summary>
		public enum Result
		{
			success,
			error,
			cancel,
			ignore
		}

		public Result result;
		public Uri navigateUri;
		public string errorMessage;
	};

	public struct Quota
	{
		public long spaceAvailable;	//allowable: from 0 to 2^63-1
		public long spaceTotal;		//combination of 2^64
	}

	public struct UserAccountInfo
	{
		public string userName;
		public string userEmail;
	}

	public interface IAuthHandler
	{
		/// <summary>
		/// The callback maps an AuthStatus to a Result of the same type that ShowAuth itself
		/// returns.
		/// </summary>
		AuthStatus.Result ShowAuth( Uri uri, int width, int height, System.Func<AuthStatus, AuthStatus.Result> callback );

		string RefreshToken { get; set; }
	}
}
