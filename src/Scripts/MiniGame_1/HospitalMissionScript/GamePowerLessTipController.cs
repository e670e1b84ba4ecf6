using UnityEngine;
using RenreRia.GlobalCommon;

/// <summary>
/// The "the pony is tired, go there?" popup (Resources "PonyPwerLessTip"), shown by GameMainController.ShowOrHidePowerLessTip.
/// It shows the tip of the target scene (its child "Tip_&lt;SceneId&gt;") and closes through
/// GameMainController.ShowOrHidePowerLessTip(false, go, popup): "Go now" (button Race_Continue) goes, "Later" (Race_Back) and Back stay.
/// </summary>
[AddComponentMenu("Game/UI/Power Less Tip")]
public class GamePowerLessTipController : MonoBehaviour
{
	#region --- 公共变量
	public const string TipObjectNamePrefix = "Tip_";
	#endregion

	#region --- 私有变量
	private GameUISpriteIDButton[] mButtons;
	private bool mIsClosing;
	#endregion

	#region --- 系统函数
	void Start()
	{
		bool tMusicIsOn = GameMainController.SharedController.MusicIsOn;
		mButtons = GetComponentsInChildren<GameUISpriteIDButton>(true);
		foreach (GameUISpriteIDButton tButton in mButtons)
		{
			tButton.onWidgetClicked += OnSpriteButtonClicked;
			tButton.onWidgetPressed += OnSpriteButtonPressed;

			UIPlaySound tPlaySound = tButton.GetComponent<UIPlaySound>();
			if (tPlaySound != null)
			{
				tPlaySound.enabled = tMusicIsOn;
			}
		}
	}

	void OnDestroy()
	{
		if (mButtons == null)
		{
			return;
		}
		foreach (GameUISpriteIDButton tButton in mButtons)
		{
			if (tButton != null)
			{
				tButton.onWidgetClicked -= OnSpriteButtonClicked;
				tButton.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
	}
	#endregion

	#region --- 外部调用函数
	/// <summary>
	/// Shows the tip of the scene the popup proposes (the child "Tip_&lt;SceneId&gt;"; the other tips are hidden).
	/// </summary>
	public void SetTargetDataBySceneId(GameSceneId pSceneId)
	{
		string tTipName = TipObjectNamePrefix + pSceneId.ToString();
		foreach (Transform tChild in GetComponentsInChildren<Transform>(true))
		{
			if (tChild.name.StartsWith(TipObjectNamePrefix))
			{
				tChild.gameObject.SetActive(tChild.name == tTipName);
			}
		}
	}

	/// <summary>
	/// Back key: closes the popup without going.
	/// </summary>
	public void ProgressBackEvent()
	{
		Close(false);
	}
	#endregion

	#region --- 自身 内部调用函数
	private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		IGameUIButtonIdentifier tButton = pItem as IGameUIButtonIdentifier;
		if (tButton == null)
		{
			return;
		}
		switch (tButton.ButtonId)
		{
		case GameButtonId.Race_Continue:
			Close(true);
			break;
		case GameButtonId.Race_Back:
			Close(false);
			break;
		}
	}

	private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (mIsClosing)
		{
			return;
		}
		pItem.Pressed = pIsDown;
	}

	private void Close(bool pIsGoNewScene)
	{
		if (mIsClosing)
		{
			return;
		}
		mIsClosing = true;

		GameMainController tMainController = GameMainController.SharedController;
		tMainController.StartCoroutine(tMainController.ShowOrHidePowerLessTip(false, pIsGoNewScene, PopupRootObject));
	}

	// the popup's root: the topmost parent below the UI camera it was put under
	private GameObject PopupRootObject
	{
		get
		{
			Transform tRoot = transform;
			while (tRoot.parent != null && tRoot.parent.GetComponent<UICamera>() == null)
			{
				tRoot = tRoot.parent;
			}
			return tRoot.gameObject;
		}
	}
	#endregion
}
