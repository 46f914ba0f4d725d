/*
 * Builds enum-like classes whose members are public static fields holding instances of a subclass.
 * Each instance registers itself by runtime type when constructed. Its string Value is the name of
 * the static field found by reflection to hold it, and strings convert back to instances by
 * matching that name. Values gives the registered instances per type, with repeated names reduced
 * to one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;


/// <summary>
/// Stores the TypeSafeEnum subtype that an annotated field refers to.
/// </summary>
[AttributeUsage( AttributeTargets.Field )]
public class TypeSafeEnumAttribute : PropertyAttribute
{
  public readonly Type Type;

  public TypeSafeEnumAttribute( Type type )
  {
    this.Type  = type;
  }
}


public class TypeSafeEnum
{
	/// <summary>
	/// Every instance ever constructed, keyed by its runtime type, including ones sharing a name.
	/// </summary>
	private static Dictionary<Type , List<TypeSafeEnum>> m_Values = new Dictionary<Type , List<TypeSafeEnum>>();
	/// <summary>
	/// Filled once per type on first Values access; instances constructed later are not added.
	/// </summary>
	private static Dictionary<Type , List<TypeSafeEnum>> m_DistinctValues = new Dictionary<Type , List<TypeSafeEnum>>();
	private string m_Value;


	protected TypeSafeEnum()
	{
		if( !m_Values.ContainsKey( this.GetType() ) )
		{
			m_Values.Add( this.GetType() , new List<TypeSafeEnum>() );
		}

		m_Values[ this.GetType() ].Add( this );
	}

	public List<TypeSafeEnum> Values
	{
		get
		{
			this.InitializeDistinctValues();
			return m_DistinctValues[ this.GetType() ];
		}
	}
	public string Value
	{
		get
		{
			// A found name is cached; an empty result is looked up again on each read.
			if( string.IsNullOrEmpty( m_Value ) )
			{
				m_Value = this.GetValue();
			}

			return m_Value;
		}
	}

	public override string ToString()
	{
		return Value;
	}

	// Cast Methods
	public static implicit operator string( TypeSafeEnum typeSafeEnum )
	{
		// A null operand throws NullReferenceException here.
		return typeSafeEnum.Value;
	}

	public static implicit operator TypeSafeEnum( string value )
	{
		return ImplicitOperator( value );
	}

	/// <summary>
	/// Searches every registered type and throws InvalidCastException when no name matches.
	/// </summary>
	public static TypeSafeEnum ImplicitOperator( string value )
	{
		TypeSafeEnum typeSafeEnum;

		if( TryGetValue( value , out typeSafeEnum ) )
			return typeSafeEnum;

		throw new InvalidCastException();
	}


	public static T CastedImplicitOperator< T >( string value )
		where T : TypeSafeEnum
	{
		T typeSafeEnum;

		if( TryGetCastedValue( value , out typeSafeEnum ) )
			return typeSafeEnum;

		throw new InvalidCastException();
	}

	// Methods
	protected string GetValue()
	{
		string value = string.Empty;
		// FlattenHierarchy also includes public static fields inherited from base classes.
		FieldInfo[] fieldInfos = this.GetType().GetFields( BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public );

		for( int index = 0; index < fieldInfos.Length; index++ )
		{
			if( fieldInfos[ index ].FieldType.IsSubclassOf( typeof( TypeSafeEnum ) ) || fieldInfos[ index ].FieldType == typeof( TypeSafeEnum ) )
			{
				// Equals is not overridden in this class, so the match is by reference unless a
				// subclass overrides it.
				if( fieldInfos[ index ].GetValue( null ) != null && fieldInfos[ index ].GetValue( null ).Equals( this ) )
				{
					value = fieldInfos[ index ].Name;
					break;
				}
			}
		}

		return value;
	}

	protected static bool TryGetValue( string value , out TypeSafeEnum typeSafeEnum )
	{
		bool result = false;
		typeSafeEnum  = null;

		// The loops never break, so when several types share a name, the last match found wins.
		for( int valueIndex = 0; valueIndex < m_Values.Values.Count; valueIndex++ )
		{
			List<TypeSafeEnum> values = m_Values.Values.ElementAt( valueIndex );

			for( int index = 0; index < values.Count; index++ )
			{
				if( values[ index ].Value == value )
				{
					typeSafeEnum = values[ index ];
					result = true;
				}
			}
		}

		return result;
	}

	protected static bool TryGetCastedValue< T >( string value , out T typeSafeEnum )
		where T : TypeSafeEnum
	{
		typeSafeEnum = null;
		Type type = typeof( T );

		// Only the exact type T is searched; instances of T's subclasses are registered under
		// their own types.
		if( m_Values.ContainsKey( type ) )
		{
			List<TypeSafeEnum> values = m_Values[ type ];

			for( int index = 0; index < values.Count; index++ )
			{
				if( values[ index ].Value == value )
				{
					typeSafeEnum = ( T )values[ index ];
					return true;
				}
			}
		}

		return false;
	}
	/// <summary>
	/// Removes the earlier item of each same-named pair, so the last one is kept. Example: [A, B,
	/// A2], where A and A2 are both named X, gives [B, A2].
	/// </summary>
	private void InitializeDistinctValues()
	{
		if( !m_DistinctValues.ContainsKey( this.GetType() ) )
		{
			List<TypeSafeEnum> distincts = new List<TypeSafeEnum>( m_Values[ this.GetType() ] );

			for( int index = 0; index < m_Values[ this.GetType() ].Count -1; index++ )
			{
				for( int tempIndex = index + 1; tempIndex < m_Values[ this.GetType() ].Count; tempIndex++ )
				{
					// ToString goes through Value, which can trigger the reflection lookup.
					if( m_Values[ this.GetType() ][ index ].ToString() == m_Values[ this.GetType() ][ tempIndex ].ToString() )
					{
						distincts.Remove( m_Values[ this.GetType() ][ index ] );
					}
				}
			}

			m_DistinctValues.Add( this.GetType() , distincts );
		}
	}
}
