/// <summary>
/// Holds the paths of common sound effects as mutable static strings that callers such as
/// ButtonManager read.
/// </summary>
public class ResPath
{
	public static string SFX_BUTTON_CLICK = "Sound/Common/1_Botton_Click";
	public static string SFX_CLOSE = "Sound/Common/2_Close";
	public static string SFX_SWIPE_LEFT = "Sound/Common/3_Swipe_left";
	public static string SFX_SWIPE_RIGHT = "Sound/Common/4_Swipe_right";
	public static string SFX_SCREENSHOT = "Sound/Common/10_Camera";
}
