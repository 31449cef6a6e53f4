/*
 * Mirrors one text value onto every label in redirectLabels. Setting text pushes the value to all
 * the labels before storing it, while calling SetLabels directly leaves the stored text unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class RedirectLabel : MonoBehaviour
{
    string _text;
    public string text
    {
        get
        {
            return _text;
        }
        set
        {
            SetLabels(value);
            _text = value;
        }
    }
    public List<UILabel> redirectLabels;
    public void SetLabels(string txt)
    {
        foreach (UILabel label in redirectLabels)
        {
            label.text = txt;
        }
    }
}
