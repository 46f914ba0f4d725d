/*
 * Serializable value that carries a string key and arbitrary arguments.
 */
using System;
using UnityEngine;

[Serializable]
public struct sNotification
{
  public string Key;
  public object[] args;

  public sNotification(string key, params object[] parameters)
  {
    Key = key;
    args = parameters;
  }

  public override bool Equals(object obj)
  {
    if (!(obj is sNotification))
    {
      return false;
    }
    // Key compares by text but args by array reference, so separate arrays with equal contents
    // make two notifications unequal.
    return (Key == ((sNotification)obj).Key && args == ((sNotification)obj).args);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }
}
