// Stands in for NGUI UIDrawCall: only its clipping kinds, read by UIPanel.
public class UIDrawCall
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}
