// Stand-in for the speech recognition SDK's controller base class (AsrCtrl): the ASR service derives from it and calls none of its members.
public class AsrCtrl
{
}
