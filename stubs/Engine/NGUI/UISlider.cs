// Stands in for NGUI UISlider: a progress bar the user can drag (its value is set in code here).
public class UISlider : UIProgressBar
{
}
