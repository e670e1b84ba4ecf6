/// <summary>
/// Action codes of the SDK bridge (WJUtils.CallAction_Void / CallAction_Retstr).
/// </summary>
public enum TallenorMessage
{
	SDK_ACT_SEND_MAIL				= 10,		// mail to the feedback address; arg "address|subject"
	SDK_ACT_OPEN_MOREGAME			= 11,		// open the more-games page
	SDK_ACT_GET_APP_CONFIG_PARAM	= 138,		// the app's online config, a JSON string
}
