/*
 * Lets Unity serialize the list: before serialization its items are copied into the serialized
 * elements field, and after deserialization the list is rebuilt from that field in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializableList<TElement>  : List<TElement>, ISerializationCallbackReceiver
{
    [SerializeField()]
    private List<TElement> elements = new List<TElement>();

    public void OnBeforeSerialize()
    {
        this.elements.Clear();

        foreach (TElement element in this)
        {
            this.elements.Add(element);
        }
    }
    
    public void OnAfterDeserialize()
    {
        this.Clear();
        
        for (int index = 0; index < this.elements.Count; index++)
        {
            TElement element = this.elements[index];
            this.Add(element);
        }
    }
}
