// Stands in for the NativeInput plugin's NativeTouch: one touch read from the device, with its time stamp.
public class NativeTouch
{
    public int fingerID;
    public float x;
    public float y;
    // 0: began, 1: moved, 2: ended
    public int state;
    public double timeStamp;
}
