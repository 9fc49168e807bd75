// Stands in for PlayerPrefsX (the "ArrayPrefs2" community script): longs and arrays stored through PlayerPrefs in ArrayPrefs2's own encoding.
using System;
using System.Collections;
using UnityEngine;

public static class PlayerPrefsX
{
    private enum ArrayType { Float, Int32, Bool, String, Vector2, Vector3, Quaternion, Color }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetInt(key + "_lowBits", (int)value);
        PlayerPrefs.SetInt(key + "_highBits", (int)(value >> 32));
    }

    public static long GetLong(string key, long defaultValue)
    {
        int lowBits = PlayerPrefs.GetInt(key + "_lowBits", (int)defaultValue);
        int highBits = PlayerPrefs.GetInt(key + "_highBits", (int)(defaultValue >> 32));
        return ((long)highBits << 32) | (uint)lowBits;
    }

    public static bool SetIntArray(string key, int[] intArray)
    {
        byte[] bytes = new byte[intArray.Length * 4 + 1];
        bytes[0] = (byte)ArrayType.Int32;
        for (int i = 0; i < intArray.Length; i++)
        {
            WriteInt32(intArray[i], bytes, 1 + i * 4);
        }
        return SaveBytes(key, bytes);
    }

    public static bool SetFloatArray(string key, float[] floatArray)
    {
        byte[] bytes = new byte[floatArray.Length * 4 + 1];
        bytes[0] = (byte)ArrayType.Float;
        for (int i = 0; i < floatArray.Length; i++)
        {
            WriteInt32(BitConverter.SingleToInt32Bits(floatArray[i]), bytes, 1 + i * 4);
        }
        return SaveBytes(key, bytes);
    }

    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        byte[] bytes = new byte[(boolArray.Length + 7) / 8 + 5];
        bytes[0] = (byte)ArrayType.Bool;
        new BitArray(boolArray).CopyTo(bytes, 5);
        WriteInt32(boolArray.Length, bytes, 1);
        return SaveBytes(key, bytes);
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        byte[] bytes = new byte[stringArray.Length + 1];
        bytes[0] = (byte)ArrayType.String;
        for (int i = 0; i < stringArray.Length; i++)
        {
            if (stringArray[i] == null)
            {
                Debug.LogError("Can't save null entries in the string array when setting " + key);
                return false;
            }
            if (stringArray[i].Length > 255)
            {
                Debug.LogError("Strings cannot be longer than 255 characters when setting " + key);
                return false;
            }
            bytes[i + 1] = (byte)stringArray[i].Length;
        }
        PlayerPrefs.SetString(key, Convert.ToBase64String(bytes) + "|" + string.Join("", stringArray));
        return true;
    }

    public static int[] GetIntArray(string key)
    {
        byte[] bytes = LoadBytes(key, ArrayType.Int32, 4);
        if (bytes == null)
        {
            return new int[0];
        }
        int[] result = new int[(bytes.Length - 1) / 4];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = ReadInt32(bytes, 1 + i * 4);
        }
        return result;
    }

    public static float[] GetFloatArray(string key)
    {
        byte[] bytes = LoadBytes(key, ArrayType.Float, 4);
        if (bytes == null)
        {
            return new float[0];
        }
        float[] result = new float[(bytes.Length - 1) / 4];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = BitConverter.Int32BitsToSingle(ReadInt32(bytes, 1 + i * 4));
        }
        return result;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return new bool[0];
        }
        byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(key));
        if (bytes.Length < 5)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return new bool[0];
        }
        if ((ArrayType)bytes[0] != ArrayType.Bool)
        {
            Debug.LogError(key + " is not a boolean array");
            return new bool[0];
        }
        byte[] bits = new byte[bytes.Length - 5];
        Array.Copy(bytes, 5, bits, 0, bits.Length);
        BitArray bitArray = new BitArray(bits);
        bitArray.Length = ReadInt32(bytes, 1);
        bool[] result = new bool[bitArray.Count];
        bitArray.CopyTo(result, 0);
        return result;
    }

    public static string[] GetStringArray(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return new string[0];
        }
        string completeString = PlayerPrefs.GetString(key);
        int separatorIndex = completeString.IndexOf('|');
        if (separatorIndex < 4)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return new string[0];
        }
        byte[] bytes = Convert.FromBase64String(completeString.Substring(0, separatorIndex));
        if ((ArrayType)bytes[0] != ArrayType.String)
        {
            Debug.LogError(key + " is not a string array");
            return new string[0];
        }
        string[] result = new string[bytes.Length - 1];
        int stringIndex = separatorIndex + 1;
        for (int i = 0; i < result.Length; i++)
        {
            int stringLength = bytes[i + 1];
            if (stringIndex + stringLength > completeString.Length)
            {
                Debug.LogError("Corrupt preference file for " + key);
                return new string[0];
            }
            result[i] = completeString.Substring(stringIndex, stringLength);
            stringIndex += stringLength;
        }
        return result;
    }

    private static bool SaveBytes(string key, byte[] bytes)
    {
        PlayerPrefs.SetString(key, Convert.ToBase64String(bytes));
        return true;
    }

    // The stored bytes of an array of 'size'-byte entries, or null (with an error if the key holds something else).
    private static byte[] LoadBytes(string key, ArrayType type, int size)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(key));
        if ((bytes.Length - 1) % size != 0)
        {
            Debug.LogError("Corrupt preference file for " + key);
            return null;
        }
        if ((ArrayType)bytes[0] != type)
        {
            Debug.LogError(key + " is not a " + type + " array");
            return null;
        }
        return bytes;
    }

    // Little-endian, as ArrayPrefs2 stores them on every platform.
    private static void WriteInt32(int value, byte[] bytes, int index)
    {
        bytes[index] = (byte)value;
        bytes[index + 1] = (byte)(value >> 8);
        bytes[index + 2] = (byte)(value >> 16);
        bytes[index + 3] = (byte)(value >> 24);
    }

    private static int ReadInt32(byte[] bytes, int index)
    {
        return bytes[index] | bytes[index + 1] << 8 | bytes[index + 2] << 16 | bytes[index + 3] << 24;
    }
}
