/*
 * At start, tells InitializeEvent listeners whether a mannequin is assigned.
 */
using System;
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public Mannequin mannequin;
    public Action<bool> InitializeEvent;

    void Start()
    {
        if (InitializeEvent != null)
            InitializeEvent(mannequin != null);
    }
}
