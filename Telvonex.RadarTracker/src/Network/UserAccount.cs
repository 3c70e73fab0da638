/*
 * Carries one device account in a form that can be serialized to and from XML: the account type
 * plus the user name and password as encrypted byte arrays, which the class only stores and never
 * encrypts or decrypts. The parameterless constructor and public setters let a serializer build
 * it, and the other constructor keeps the given arrays by reference, not copies.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.Network
{
    /// <summary>
    /// A device account with its user name and password encrypted by StringProtector.
    /// </summary>
    [Serializable]
    public class UserAccount
    {
        public UserAccount()
        {
        }

        public UserAccount(AccountType type, byte[] encUser, byte[] encPass)
        {
            Type = type;
            EncUser = encUser;
            EncPass = encPass;
        }

        public AccountType Type { get; set; }

        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Property is represented by a byte array when serialized from and to XML")]
        public byte[] EncUser { get; set; }
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Property is represented by a byte array when serialized from and to XML")]
        public byte[] EncPass { get; set; }
    }
}
