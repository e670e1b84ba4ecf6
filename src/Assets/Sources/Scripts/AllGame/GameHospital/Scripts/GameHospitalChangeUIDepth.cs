// 修改UI物体的层级关系

using UnityEngine;

/// <summary>
/// Raises widgets' depth while dragging and restores it afterwards. All three arrays are indexed by
/// the length of targetUIWidgets.
/// </summary>
public class GameHospitalChangeUIDepth : MonoBehaviour {
	public UIWidget[] targetUIWidgets;
	public int[] targetUIDepths;
	public int[] resumeUIDepths;

	// Use this for initialization
	void Start () {
		if(targetUIWidgets.Length == 0)
		{
			// With nothing assigned, uses this object's own widget. For example, depth 5 becomes
			// 15 while dragged and returns to 5.
			targetUIWidgets=new UIWidget[1];
			targetUIWidgets[0]=transform.GetComponent<UIWidget>();
			targetUIDepths=new int[1];
			targetUIDepths[0]=targetUIWidgets[0].depth+10;
			resumeUIDepths=new int[1];
			resumeUIDepths[0]=targetUIWidgets[0].depth;
		}
	}
	/// <summary>
	/// Changes the UI depth.
	/// </summary>
	/// <param name="pIsChangeOrResume">If set to <c>true</c> p is change or resume.修改ui层级</param>
	public void ChangeUIDepth(bool pIsChangeOrResume)
	{
		int tCounts=targetUIWidgets.Length;
		if(pIsChangeOrResume)
		{
			for(int i=0;i<tCounts;i++)
			{
				targetUIWidgets[i].depth=targetUIDepths[i];
			}
		}else{
			for(int i=0;i<tCounts;i++)
			{
				targetUIWidgets[i].depth=resumeUIDepths[i];
			}
		}
	}
}
