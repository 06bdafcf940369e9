/*
 * Callback contract that takes an integer command, a string or a raw byte array.
 */
namespace Assets.eagleeyes
{
    internal interface EagleListener
    {
        void OnCmd(int cmd);
        void OnString(string str);
        void OnData(byte[] data);
    }
}
