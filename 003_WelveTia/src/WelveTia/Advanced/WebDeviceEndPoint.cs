using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Specifies the endpoint of a PLC connected to a private network or the internet using the HTTPS protocol.
	/// </summary>
	public class WebDeviceEndPoint : PlcDeviceEndPoint
	{
		#region Default values

		/// <summary>
		/// Represents the default URL.
		/// </summary>
		public static readonly Uri DefaultUrl = new Uri("https://localhost:443");

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using the default URL.
		/// </summary>
		public WebDeviceEndPoint() => this.url = DefaultUrl;

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		public WebDeviceEndPoint(Uri url)
			: this()
		{
			// The default constructor runs first and assigns DefaultUrl, so a null argument throws
			// here instead of leaving the instance without a URL.
			url.ThrowIfNull(nameof(url));
			this.url = url;
		}

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL to PLC identified by <paramref name="deviceName"/> with the specified device name.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		/// <param name="deviceName">Specifies the device name of the PLC identified by <paramref name="url"/>. Maximum string length is 16 characters.</param>
		public WebDeviceEndPoint(Uri url, string deviceName)
			: this(url) => this.deviceName = deviceName.TrimOrDefault(maxLength: 16);

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL to PLC identified by <paramref name="deviceName"/> with the specified <paramref name="credentials"/> which used for a HTTP authentication.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		/// <param name="deviceName">Specifies the device name of the PLC identified by <paramref name="url"/>. Maximum string length is 16 characters.</param>
		/// <param name="credentials">The credentials for a HTTP authentication.</param>
		public WebDeviceEndPoint(Uri url, string deviceName, ICredentials credentials)
			: this(url, deviceName)
		{
			// Credentials are only checked in the constructors; the Credentials property setter
			// accepts null and clears them.
			credentials.ThrowIfNull(nameof(credentials));
			this.credentials = credentials;
		}

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		public WebDeviceEndPoint(string url)
			: this()
		{
			url.ThrowIfNullEmptyOrWhiteSpace(nameof(url));
			// The string is checked before parsing so null, empty or blank input fails with an
			// argument error; a non-blank string that is not an absolute URI is rejected by the
			// Uri constructor.
			this.url = new Uri(url);
		}

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL to PLC identified by <paramref name="deviceName"/> with the specified device name.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		/// <param name="deviceName">Specifies the device name of the PLC identified by <paramref name="url"/>. Maximum string length is 16 characters.</param>
		public WebDeviceEndPoint(string url, string deviceName)
			: this(url) => this.deviceName = deviceName.TrimOrDefault(maxLength: 16);

		/// <summary>
		/// Initializes the <see cref="WebDeviceEndPoint"/> class using <paramref name="url"/> with the specified URL to PLC identified by <paramref name="deviceName"/> with the specified <paramref name="credentials"/> which used for a HTTP authentication.
		/// </summary>
		/// <param name="url">Uri object that identifies the URL.</param>
		/// <param name="deviceName">Specifies the device name of the PLC identified by <paramref name="url"/>. Maximum string length is 16 characters.</param>
		/// <param name="credentials">The credentials for a HTTP authentication.</param>
		public WebDeviceEndPoint(string url, string deviceName, ICredentials credentials)
			: this(url, deviceName)
		{
			// This runs after the URL and device name are set, so a null credentials argument
			// throws after those earlier constructors have already validated their inputs.
			credentials.ThrowIfNull(nameof(credentials));
			this.credentials = credentials;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the specified IP addressing scheme of an endpoint.<br/>
		/// Web endpoint always returns <see cref="AddressFamily.InterNetwork"/>.
		/// </summary>
		/// <returns>One of the <see cref="AddressFamily"/> values, specifying the IP addressing scheme of <see cref="WebDeviceEndPoint"/>.</returns>
		public override AddressFamily AddressFamily => AddressFamily.InterNetwork;

		/// <summary>
		/// The credentials for a HTTP authentication.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ICredentials credentials;

		/// <summary>
		/// Gets or sets the <see cref="ICredentials"/>, which used for a HTTP authentication.
		/// </summary>
		public ICredentials Credentials
		{
			get => this.credentials;

			set => this.credentials = value;
		}

		/// <summary>
		/// The name of a PLC.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string deviceName;

		/// <summary>
		/// Gets or sets Specifies the device name of the PLC.<br/>
		/// Maximum string length is <b>16</b> characters.
		/// </summary>
		public string DeviceName
		{
			get => this.deviceName;

			// Unlike the constructors, this setter does not trim or limit the value to 16
			// characters, so a longer or untrimmed name is stored as given.
			set => this.deviceName = value;
		}

		/// <summary>
		/// The URL of a PLC.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri url;

		/// <summary>
		/// Gets or sets Uri object that identifies the URL of a PLC.
		/// </summary>
		/// <exception cref="ArgumentNullException">The specified value is <see langword="null"/>.</exception>
		public Uri Url
		{
			get => this.url;

			set
			{
				// The null check keeps ToString and GetHashCode, which dereference the URL
				// directly, from failing later.
				value.ThrowIfNull(nameof(value));
				this.url = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the hash code for this <see cref="WebDeviceEndPoint"/> instance.
		/// </summary>
		/// <returns>A 32-bit signed integer that contains the hash code for the current <see cref="WebDeviceEndPoint"/> instance.</returns>
		public override int GetHashCode()
		{
			// Url can never be null here: every constructor starts from DefaultUrl and the setter
			// rejects null, so only credentials and device name need null checks.
			var code = this.url.GetHashCode();
			// The credentials hash is reference-based unless the concrete ICredentials type
			// overrides GetHashCode, so two endpoints with equal logins built from different
			// credential objects can hash differently.
			if (this.credentials is not null) code ^= this.credentials.GetHashCode();
			// Device name and credentials are folded in with XOR, so an endpoint with neither set
			// hashes the same as its Url alone.
			if (this.deviceName is not null) code ^= this.deviceName.GetHashCode();
			return code;
		}

		/// <summary>
		/// Returns the full URL of the current <see cref="WebDeviceEndPoint"/> instance.
		/// </summary>
		/// <returns>A string containing the full URL of <see cref="WebDeviceEndPoint"/>.</returns>
		public override string ToString() => this.url.ToString();

		#endregion
	}
}
