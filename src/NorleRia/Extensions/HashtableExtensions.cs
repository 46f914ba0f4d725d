/*
 * Reads a Hashtable entry converted to T through its string form. Missing or null entries return
 * the default; a stored int 5 read as float gives 5f.
 */
using System;
using System.Collections;

namespace NorleRia.Extensions
{
  public static class HashtableExtensions
  {
#region Public Methods
    public static T GetValue< T >( this Hashtable self, object key, T defaultValue )
    {
      T value = defaultValue;
      if(self.ContainsKey( key ) && self[key] != null) {
        value = (T)Convert.ChangeType( self[key].ToString(), typeof(T) );
      }
      return( value );
    }
#endregion
  }
}
