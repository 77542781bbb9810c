/*
 * Static version numbers and a fixed-update flag held as global settings.
 */
using UnityEngine;
using System.Security.Cryptography;

internal class APSettings
{
    public static int m_versionMajor = 1;
    public static int m_versionMinor = 2;
    public static bool m_fixedUpdate = true;
}
