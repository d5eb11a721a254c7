// Stands in for NGUI UIScrollBar: a progress bar whose value is the scrolled position.
public class UIScrollBar : UIProgressBar
{
    public float barSize = 1f;
}
