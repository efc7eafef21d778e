namespace Penguin.DM
{
    public interface IInlineImage
    {
        string InlineImageTag { get; }
    }
}
