/*
 * Serializable wrapper so JsonUtility can save a raw byte array as JSON.
 */
using System;

[Serializable]
public class ByteArray
{
	public byte[] m_array;
}
