/*
 * Contract to encrypt and decrypt byte arrays with a key supplied by the caller.
 */
namespace CalbeNia.Extra.Security.Encryption
{
    public interface IEncryption
    {
        byte[] Encrypt(byte[] data, byte[] key);
        byte[] Decrypt(byte[] data, byte[] key);
    }
}
