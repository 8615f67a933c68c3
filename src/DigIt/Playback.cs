namespace DigIt
{
    /// <summary>Kind of object a recorded playback entry moves</summary>
    public enum PlaybackItem
    {
        ball,
        obstacle,
    }

    /// <summary>What a recorded playback entry does</summary>
    public enum PlaybackAction
    {
        Default,
        Explode,
        EnterBasket,
        Bump,
    }
}
