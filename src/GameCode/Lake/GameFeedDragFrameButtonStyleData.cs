/*
 * Style data for feed drag buttons; it only passes the item sprite name on to its base.
 */
using RenreRia.GlobalCommon;

public class GameFeedDragFrameButtonStyleData : GameUIDragButtonStyleData
{
	public GameFeedDragFrameButtonStyleData(string pItemSpriteName)
		:base(pItemSpriteName){
	}
}
