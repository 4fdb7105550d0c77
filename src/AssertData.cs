/*
 * Holds a name string paired with a raw byte array.
 */
using UnityEngine;
using Game;
using System;

public class AssertData
{
    public string ABName;
    public Byte[] ABData;
}
