/*
 * Tool that assigns passwords in bulk. Because of ExecuteInEditMode, Update also runs in the
 * editor. Setting Click gives every member in KS_DB a new 7-character password, with each
 * character picked from the characters string by an index drawn from a cryptographic random
 * generator.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class KickstarterPasswordGenerator : MonoBehaviour
{
    public KickstarterMemberDatabase KS_DB;
    public bool Click;
    private readonly string characters = "0123456789abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private static readonly RNGCryptoServiceProvider randomGenerator = new RNGCryptoServiceProvider();

    public KickstarterPasswordGenerator(){}

    void Update()
    {
        if(Click)
        {
            // Click is cleared first, so setting it once regenerates passwords once rather than on
            // every frame.
            Click = false;
            for(int i = 0; i < KS_DB.Count; i++)
            {
                // The password is written through the reference returned by Get, which changes the
                // stored member because KickstarterMember is a class.
                KickstarterMember KS_Data = KS_DB.Get(i);
                KS_Data.Password = GeneratedPassword(7);
            }
        }
    }

    private string GeneratedPassword(int length)
    {
        string Password = string.Empty;
        for (var i = 0; i < length; i++)
        {
            var x = RandomIndex(this.characters.Length);
            Password += this.characters[x];
        }

        return Password;
    }

    private static int RandomIndex(int max)
    {
        byte[] buffer = new byte[4];
        randomGenerator.GetBytes(buffer);
        // Turns 4 random bytes into an unsigned 32-bit number and takes it modulo max, giving an
        // index from 0 to max-1; for example, with max 10 a value of 1234 gives index 4.
        return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
    }
}
