using System;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List
{
	/// <summary>
	/// This class represents a collection of <see cref="ExListItemBase" />'s.
	/// </summary>
	public class Items : CollectionBase
	{
		/// <summary>
		/// The item with the provided index.
		/// </summary>
		public ExListItemBase this[ int index ]
		{
			get
			{
				return (ExListItemBase) List[ index ];
			}
			set
			{
				List[ index ] = value;
			}
		}

		/// <summary>
		/// The item with the given ID, if unavailable, a new item gets added.
		/// </summary>
		public ExListItemBase this[ string id ]
		{
			// Returns null when no item has this ID; only the setter adds a missing item.
			get
			{
				return( GetItemByID( id ) );
			}
			set
			{
				// Replaces the first item whose ID matches, so with duplicate IDs later items are
				// never reached.
				for( int i = 0; i < List.Count; i++ )
				{
					if( ( (ExListItemBase) List[ i ] ).ID == id )
					{
						// The replacement keeps the old position, even if its own ID differs from
						// the one searched for.
						List[ i ] = value;
						return;
					}
				}
				// no item found with this id - add a new one
				List.Add( value );
			}
		}
		/// <summary>
		/// Adds the given item to the internal list.
		/// </summary>
		/// <param name="value">The item to be added.</param>
		/// <returns>Zero based index of the added item.</returns>
		public int Add( ExListItemBase value )
		{
			return( List.Add( value ) );
		}

		/// <summary>
		/// Gets the index of the given item.
		/// </summary>
		/// <param name="value">The item to retrieve the index for.</param>
		/// <returns>Zero based index of the item.</returns>
		public int IndexOf( ExListItemBase value )
		{
			return( List.IndexOf( value ) );
		}

		/// <summary>
		/// Insert an item at a specific index.
		/// </summary>
		/// <param name="index">A zero based index where to insert the item.</param>
		/// <param name="value">The item to add.</param>
		public void Insert( int index, ExListItemBase value )
		{
			List.Insert( index, value );
		}

		/// <summary>
		/// Removes the given item from the internal list.
		/// </summary>
		/// <param name="value">The item to remove.</param>
		public void Remove( ExListItemBase value )
		{
			List.Remove( value );
		}

		/// <summary>
		/// Return wether the given item is already included in the internal list or not.
		/// </summary>
		/// <param name="value">The item to inspect.</param>
		/// <returns>Boolean value whether the item is included in the internal list or not.</returns>
		public bool Contains( ExListItemBase value )
		{
			return( List.Contains( value ) );
		}

		/// <summary>
		/// Linear search by ID comparing strings by value; returns the first match or null, also
		/// when the list is empty.
		/// </summary>
		public ExListItemBase GetItemByID( string id )
		{
			for( int i = 0; i < List.Count; i++ )
			{
				if( ( (ExListItemBase) List[ i ] ).ID == id )
				{
					return( (ExListItemBase) List[ i ] );
				}
			}
			return( null );
		}
	}
}
