// Stands in for Jigbox.NovelKit.IAdvCommandSoundResource: a command naming the sound it needs loaded first.
namespace Jigbox.NovelKit
{
    public interface IAdvCommandSoundResource
    {
        string SoundResource { get; }
    }
}
