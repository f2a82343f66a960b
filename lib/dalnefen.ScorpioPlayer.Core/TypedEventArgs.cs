namespace dalnefen.ScorpioPlayer.Core.NewPlayback;

/// <summary>Event arguments carrying one value.</summary>
public class TypedEventArgs<T> : EventArgs
{
    public T Value { get; set; }
}
