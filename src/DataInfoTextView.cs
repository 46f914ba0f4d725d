/*
 * Shows an int, string or float on m_TextMesh. Each UpdateView overload passes its value through
 * the matching virtual FormatData, which subclasses override to change formatting. By default
 * numbers use ToString and strings pass through unchanged.
 */
using UnityEngine;

public abstract class DataInfoTextView : MonoBehaviour
{
    public TextMesh m_TextMesh;

    public virtual void UpdateView(int data)
    {
        UpdateText(this.FormatData(data));
    }

    public virtual void UpdateView(string data)
    {
        UpdateText(this.FormatData(data));
    }

    public virtual void UpdateView(float data)
    {
        UpdateText(this.FormatData(data));
    }

    protected virtual string FormatData(int data)
    {
        return data.ToString();
    }

    protected virtual string FormatData(string data)
    {
        return data;
    }

    protected virtual string FormatData(float data)
    {
        return data.ToString();
    }

    private void UpdateText(string text)
    {
        this.m_TextMesh.text = text;
    }
}
