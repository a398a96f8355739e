/*
 * Holds the connection details for one device: a required owner plus optional text fields and an
 * optional timestamp. Every text setter passes its input through TrimToNull, so blank or
 * whitespace-only input is stored as null and the matching Has method then reports false. The
 * timestamp setter likewise turns DateTime.MinValue into null, and ToString prefers the label when
 * one is set.
 */
using System;
using System.Collections.Generic;


namespace PlcAccess
{
	internal sealed class ConnectionSettings : DeviceInfo
	{
		private string host;

		private IDevice owner;

		private string user;

		private string password;

		private string database;

		private string schema;

		private string alias;

		private string label;

		private string path;

		private DateTime? timestamp;

		public ConnectionSettings(IDevice owner)
		{
			// The owner is checked before it is stored, so GetOwner never returns null; all other
			// fields start out null.
			Guard2.EnsureNotNull(owner, StringResources.GetString(-1445220118), false);
			this.owner = owner;
		}

		public string GetHost()
		{
			return host;
		}

		public void SetHost(string value)
		{
			// Example: "  plc01 " is stored as "plc01", while "   " or "" is stored as null, which
			// leaves HasHost false.
			host = StringExtensions.TrimToNull(value);
		}

		public IDevice GetOwner()
		{
			return owner;
		}

		public bool HasHost()
		{
			return host != null;
		}

		public bool HasUser()
		{
			return user != null;
		}

		public bool HasPassword()
		{
			return password != null;
		}

		public bool HasDatabase()
		{
			return database != null;
		}

		public bool HasSchema()
		{
			return schema != null;
		}

		public bool HasAlias()
		{
			return alias != null;
		}

		public bool HasLabel()
		{
			return label != null;
		}

		public bool HasPath()
		{
			return path != null;
		}

		public bool HasTimestamp()
		{
			return timestamp.HasValue;
		}

		public string GetUser()
		{
			return user;
		}

		public void SetUser(string value)
		{
			user = StringExtensions.TrimToNull(value);
		}

		public string GetPassword()
		{
			return password;
		}

		public void SetPassword(string value)
		{
			password = StringExtensions.TrimToNull(value);
		}

		public string GetDatabase()
		{
			return database;
		}

		public void SetDatabase(string value)
		{
			database = StringExtensions.TrimToNull(value);
		}

		public string GetSchema()
		{
			return schema;
		}

		public void SetSchema(string value)
		{
			schema = StringExtensions.TrimToNull(value);
		}

		public string GetAlias()
		{
			return alias;
		}

		public void SetAlias(string value)
		{
			alias = StringExtensions.TrimToNull(value);
		}

		public string GetLabel()
		{
			return label;
		}

		public void SetLabel(string value)
		{
			label = StringExtensions.TrimToNull(value);
		}

		public string GetPath()
		{
			return path;
		}

		public void SetPath(string value)
		{
			path = StringExtensions.TrimToNull(value);
		}

		public DateTime? GetTimestamp()
		{
			return timestamp;
		}

		public void SetTimestamp(DateTime? value)
		{
			// DateTime.MinValue counts as no value, so passing it clears the field just like
			// passing null and HasTimestamp then returns false.
			timestamp = ((value.HasValue && value.GetValueOrDefault() == DateTime.MinValue) ? null : value);
		}

		public override string ToString()
		{
			// Setters store blank labels as null, so a whitespace-only label never reaches this
			// branch and the base text is used instead.
			if (HasLabel())
			{
				return label;
			}
			return base.ToString();
		}
	}
}
