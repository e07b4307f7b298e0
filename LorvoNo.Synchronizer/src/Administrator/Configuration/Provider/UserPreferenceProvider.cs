/*
 * Stores named preferences as rows of SuperOffice's userpreference table, addressed by level,
 * owner, section and key. UserPreference reads and writes one key as text, flag or number, calling
 * the provider's Read or Write on every access with no caching. UserPreferenceList keeps several
 * rows under one key. Reads fall back from the owner's row to the system-wide one. Inserts,
 * updates and deletes go through the provider, which timestamps each row and mirrors every such
 * change into Provider.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Provider
{
	/// <summary>
	/// The synchronizer's preferences in SuperOffice's userpreference table: a user's at level 5 with the associate as
	/// owner, the system-wide ones (owner 0) at level 2. A user without a value of his own reads the system-wide one.
	/// Unless read-only, a preference read for the first time is stored with its default value.
	/// </summary>
	public class UserPreferenceProvider : IUserPreferenceProvider
	{
		public const short UserLevel = 5;
		public const short SystemLevel = 2;

		private readonly bool readOnly;

		public UserPreferenceProvider( DataProvider provider, int owner, bool readOnly )
		{
			Provider = provider;
			OwnerId = owner;
			this.readOnly = readOnly;
		}

		public int OwnerId { get; private set; }

		public DataProvider Provider { get; private set; }

		public IUserPreference GetPreference( string section, string key )
		{
			return new UserPreference( this, section, key, null );
		}

		public IUserPreference GetPreference( string section, string key, string defaultValue )
		{
			return new UserPreference( this, section, key, defaultValue );
		}

		public void DeletePreferences( string section )
		{
			// ToList reads all rows before the first delete, so deleting does not disturb the
			// query being enumerated. Only the owner's rows at its own level are removed;
			// system-wide rows stay unless the owner is 0.
			foreach ( Userpreference item in Select( section, OwnerId ).ToList() )
			{
				Delete( item );
			}
		}

		internal static short Level( int owner )
		{
			return owner == 0 ? SystemLevel : UserLevel;
		}

		internal IEnumerable<Userpreference> Select( string section, int owner )
		{
			return Provider.Catalog.Userpreference.SelectPreferenceSection( Level( owner ), owner, section );
		}

		internal string Read( string section, string key, string defaultValue )
		{
			// Example: owner 12 with no row of its own reads the owner-0 row at level 2. Owner 0
			// has no further fallback.
			Userpreference item = Provider.Catalog.Userpreference.SelectPreference( Level( OwnerId ), OwnerId, section, key )
				?? ( OwnerId != 0 ? Provider.Catalog.Userpreference.SelectPreference( SystemLevel, 0, section, key ) : null );
			if ( item != null )
			{
				return item.Prefvalue;
			}
			// A null default means nothing is written and null is returned. A stored default goes
			// to the owner's own level, not the system row, and from then on takes precedence over
			// any system-wide value for this owner.
			if ( !readOnly && defaultValue != null )
			{
				Write( section, key, defaultValue );
			}
			return defaultValue;
		}

		internal void Write( string section, string key, string value )
		{
			// Only the owner's own row is looked up. A user writing a key that exists only
			// system-wide gets a new user row, and the system one is left unchanged.
			Userpreference item = Provider.Catalog.Userpreference.SelectPreference( Level( OwnerId ), OwnerId, section, key );
			if ( item == null )
			{
				Insert( section, key, value, OwnerId );
			}
			else
			{
				item.Prefvalue = value;
				Update( item );
			}
		}

		internal Userpreference Insert( string section, string key, string value, int owner )
		{
			Userpreference item = Userpreference.GetDefault();
			item.Deflevel = Level( owner );
			// Maxlevel is always the user level, whatever the row's own level.
			item.Maxlevel = UserLevel;
			item.OwnerId = owner;
			item.Prefsection = section;
			item.Prefkey = key;
			// Null becomes empty text here.
			item.Prefvalue = value ?? string.Empty;
			item.Registered = item.Updated = Now();
			Provider.Catalog.Userpreference.Insert( item );
			Provider.Log.Insert( item );
			return item;
		}

		internal void Update( Userpreference item )
		{
			item.Updated = Now();
			// UpdatedCount rises with every update made through this provider, including rewrites
			// of an unchanged value.
			item.UpdatedCount++;
			Provider.Catalog.Userpreference.Update( item );
			Provider.Log.Update( item );
		}

		internal void Delete( Userpreference item )
		{
			Provider.Catalog.Userpreference.Delete( item.UserpreferenceId );
			Provider.Log.Delete( item );
		}

		private static int Now()
		{
			// Seconds since the Unix epoch, cut to an int: one day after the epoch gives 86400.
			return (int)( DateTime.UtcNow - new DateTime( 1970, 1, 1 ) ).TotalSeconds;
		}
	}

	/// <summary>
	/// One preference of a section, read and written as text, a flag ("1"/"0") or a number.
	/// </summary>
	public class UserPreference : IUserPreference
	{
		private readonly UserPreferenceProvider provider;
		private readonly string section;
		private readonly string key;
		private readonly string defaultValue;

		public UserPreference( UserPreferenceProvider provider, string section, string key, string defaultValue )
		{
			this.provider = provider;
			this.section = section;
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public string String
		{
			get { return provider.Read( section, key, defaultValue ); }
			set { provider.Write( section, key, value ?? string.Empty ); }
		}

		public bool Bool
		{
			get
			{
				string value = String;
				bool result;
				// Example: 1, True and true give true; 0, yes, empty text and null give false.
				return value == "1" || ( bool.TryParse( value, out result ) && result );
			}
			set { String = value ? "1" : "0"; }
		}

		public int Int
		{
			get
			{
				int result;
				// Example: 42 gives 42; empty text, abc or null give 0, the same as a stored 0.
				return int.TryParse( String, out result ) ? result : 0;
			}
			set { String = value.ToString(); }
		}
	}

	/// <summary>
	/// Several values under one section and key, one userpreference row each (such as the configured Domino servers).
	/// System-wide lists belong to owner 0 whatever the provider's owner.
	/// </summary>
	public class UserPreferenceList : IEnumerable<UserPreferenceList.ListItem>
	{
		public class ListItem
		{
			/// <summary>
			/// The row the value was read from. UpdateItem and Delete act on this row, and Value is
			/// only copied into it by UpdateItem.
			/// </summary>
			internal Userpreference Item;

			public string Value { get; set; }
		}

		private readonly UserPreferenceProvider provider;
		private readonly string section;
		private readonly string key;
		private readonly int owner;

		public UserPreferenceList( UserPreferenceProvider provider, string section, string key, bool systemWide )
		{
			this.provider = provider;
			this.section = section;
			this.key = key;
			owner = systemWide ? 0 : provider.OwnerId;
		}

		private List<ListItem> Items()
		{
			// Queried afresh on every call, so Count and each enumeration hit the database. Rows
			// come in ascending id order, and duplicate values stay separate items.
			return provider.Select( section, owner ).Where( i => i.Prefkey == key ).OrderBy( i => i.UserpreferenceId )
				.Select( i => new ListItem { Item = i, Value = i.Prefvalue } ).ToList();
		}

		public int Count
		{
			get { return Items().Count; }
		}

		public void Add( string value )
		{
			// Adds a row even when the same value is already there.
			provider.Insert( section, key, value, owner );
		}

		public void Delete( ListItem item )
		{
			provider.Delete( item.Item );
		}

		public void UpdateItem( ListItem item )
		{
			// Copies the edited Value back into the row before updating it.
			item.Item.Prefvalue = item.Value;
			provider.Update( item.Item );
		}

		public IEnumerator<ListItem> GetEnumerator()
		{
			// The enumerator runs over a list already read, so Delete or Add during a foreach does
			// not change the items being visited.
			return Items().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
