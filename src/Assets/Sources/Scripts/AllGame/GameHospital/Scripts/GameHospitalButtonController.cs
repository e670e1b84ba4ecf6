/*
 * Turns one NGUI button into a draggable medical tool for the hospital game. Drag events
 * registered in Start set the drag state and a target position, and each frame Update moves the
 * tool there and, depending on selfMessionType, probes for a patient target with a linecast or a
 * main-camera raycast. Hits go to MedicalToolsCollideMessage, which applies the effect and counts
 * progress on the shared GameHospitalSceneManager. Once a count is reached,
 * CompleteSelfMessionProgress plays the finish, ResetButtons returns the button and the manager is
 * notified. A release before that runs ResumeTargetItem or ResumeClipTool, which restore the
 * collider, depth and shield only if no new drag has begun.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 挂载于所有的按钮的预制体组件物体上
/// </summary>

public enum GameHospitalMessionType
{
	None=0,
	ClipMession=11,				//夹子任务标记
	WashMession,				//清洗任务标记
	InjectionMession,				//注射杯任务标记
	ThermometerMession,				//体温计任务标记
	SprayMession,					//喷雾任务标记
	/// <summary>
	/// Members after ClipMession count up from 11, so WashMession is 12 and EchormeterMession is
	/// 19; Update has cases only for Clip, Wash, Injection, Thermometer and Spray, so the other
	/// types get no probing.
	/// </summary>
	XRayMession, MedicineMession, WoundplastMession, EchormeterMession,
}
		
public class GameHospitalButtonController : MonoBehaviour
{	
	private GameHospitalSceneManager mHospitalController;
	public float mDragHorAngle = 60;//拖拽方向
	/// <summary>
	/// True while the tool is not being dragged, which makes Update return at once; the delayed
	/// coroutines check it again after their wait so they do not undo a drag that started in the
	/// meantime.
	/// </summary>
	private bool mIsDragEnd = true;				//是否结束拖拽
	/// <summary>
	/// Holds values from several enums cast to int (DragItemStatus, GameClipProcess, WashProcess,
	/// InjectionProcess, ThermometerProcess, SprayProcess), and which enum applies depends on
	/// selfMessionType.
	/// </summary>
	public int mSelfStatusIndex{ get;set;}		//状态标记：0-停靠 1-拖拽中
	UIDragDirection mUIDragDirection;			//拖拽方向
	/// <summary>
	/// Cleared by CompleteSelfMessionProgress so Update stops probing during the finishing
	/// sequence; set again by ResetButtons or on release once the tool is complete.
	/// </summary>
	private bool mIsCanMove=true;
	/// <summary>
	/// Set on the first probing frame of a drag so the tip coroutine, and for the spray its
	/// particles and sound, start only once per drag.
	/// </summary>
	private bool mIsShouldShowTip{ get; set;}		//是否应该关乎滴答推出
	public Vector3 onNormalScale;	//自身变化前的属性
	public Vector3 onDragedScale;	//变化后的属性
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
	public GameHospitalMessionType selfMessionType;			//每个按钮的类型标记
	private GameHospitalChangeUIDepth selfChangeUIDepth;	//改变UI的脚本
	private GameHospitalTipData selfTipData;				//提示脚本
	private UISlider selfUISlider;							//slider控制
	private UIPlayTween selfUIPlayTween;					//呼吸接口
	private ParticleSystem selfParticel;					//喷雾粒子接口
	public UISprite targetChangeUISprite;					//夹子的夹具UI
	private Camera mMainCamera;
	private Camera mUICamera;
	/// <summary>
	/// The thorn picked up by the clip; it is reparented to the tray on a Tray hit, or reactivated
	/// in place by ResumeClipTool if the clip is released before that.
	/// </summary>
	private GameObject mCurSickObj;			//夹子当前的attachment目标
	/// <summary>
	/// World position under the finger in UI-camera space, written by OnDragItemUpdate and applied
	/// in Update, so the tool moves only on frames where Update runs.
	/// </summary>
	private Vector3 mTargetPos=Vector3.zero;
	/// <summary>
	/// Applied through TransformPoint after the tool is placed at mTargetPos, so the offset follows
	/// the tool's current rotation and scale.
	/// </summary>
	public Vector3 mOffSetPos=Vector3.zero;
	/// <summary>
	/// Time.time before which the next wash sound is not started.
	/// </summary>
	private float mWashAudioDuration=0f;	//洗的语音播放间隔
	private float mSprayPersonAudioDuration=0;	//喷雾时角色声音间隔
	/// <summary>
	/// Time.time before which the next hit message is not sent; hits are spaced at least 0.1 s
	/// apart, so one frame cannot send several.
	/// </summary>
	private float mToolWorkDuration=0f;		//医案工作计时 -- 防止一帧多次碰撞完成关掉真个医案
	/// <summary>
	/// Thermometer target hidden on a hit and shown again by ResetButtons.
	/// </summary>
	private GameObject targetSickDataObj;
	/// <summary>
	/// Set by ResetButtons after a mission finishes; afterwards the tool still follows the finger
	/// but starts no tip and probes nothing.
	/// </summary>
	private bool mIsToolComplete;
	private Vector3 mCurScreenPos;
	void Start()
	{
		// Every later call to mHospitalController relies on this shared instance being found here.
		if(GameHospitalSceneManager.SharedHospitalController != null)	//获取医院游戏管理脚本
		{
			mHospitalController=GameHospitalSceneManager.SharedHospitalController;
		}

		//获取相关的脚本
		selfChangeUIDepth=transform.GetComponent<GameHospitalChangeUIDepth>();
		selfTipData=transform.GetComponent<GameHospitalTipData>();
		selfUISlider=transform.GetComponentInChildren<UISlider>();
		selfUIPlayTween=transform.GetComponentInChildren<UIPlayTween>();
		selfParticel=transform.GetComponentInChildren<ParticleSystem>();

		//自身状态重置
		mSelfStatusIndex=0;		
		//----------------------获取主摄像机
		mMainCamera=Camera.main;
		// The UI camera is taken from an ancestor of the button; it is used for every screen/UI
		// position conversion below.
		mUICamera=transform.GetComponentInParent<Camera>();
		//----初始化物体拖拽接口
		UIEventListener.Get(this.gameObject).onDragStart=OnDragStartItem;
		UIEventListener.Get(this.gameObject).onDragEnd=OnDragEndItem;
		UIEventListener.Get(this.gameObject).onDrag=OnDragItemUpdate;
	}
	void Update()
	{
		if(!mIsCanMove)	return;
		if(mIsDragEnd)	return;		//如果已经拖拽完成

		//----判断拖拽方向 以及路线正确性
		if(mUIDragDirection == UIDragDirection.None)
		{
			Vector3 tVec=Input.mousePosition - mCurScreenPos;
			// Until the pointer has moved at least one pixel from the press position, the
			// direction stays None and the tool does not follow.
			if(tVec.sqrMagnitude < 1)	return;
			// Any movement is treated as horizontal, so from here on the tool tracks the finger.
			mUIDragDirection=UIDragDirection.Horizontal;		//目前仅仅判断横向拖拽
		}else if(mUIDragDirection == UIDragDirection.Horizontal)
		{
			// Placed at the finger first, then shifted by mOffSetPos in its own local frame.
			transform.position=mTargetPos;	//刷新位置
			transform.position=transform.TransformPoint(mOffSetPos);
			switch(selfMessionType)
			{
				//------------------------按钮为夹子------------------------
			case GameHospitalMessionType.ClipMession:
				{
					if(mSelfStatusIndex == (int)DragItemStatus.Original)		//夹子拖拽方向
					{
						if(!mIsShouldShowTip)
						{
							mIsShouldShowTip=true;
							if(!mIsToolComplete)
								StartCoroutine(selfTipData.StartTipEffect());
						}
						// A completed tool can still be dragged but no longer probes.
						if(mIsToolComplete)	return;
						//获取前方物体
						Vector3 tLinePos=transform.TransformPoint(new Vector3(-30,-33,-1));
						Vector3 tLinePos2=transform.TransformPoint(new Vector3(-30,-33,1));
						Debug.DrawLine (tLinePos,tLinePos2,Color.red);
						RaycastHit tHit;
						if(Physics.Linecast(tLinePos,tLinePos2,out tHit))
						{
							GameHospitalSickDatas tSick=tHit.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								// Only a thorn moves the clip to Mso_OnJia, and only a tray hit in
								// that state (below) moves it on to Msf_InPlate.
								if(tSick.mSickType == GameHospitalSickType.Thorn)
								{
									mSelfStatusIndex=(int)GameClipProcess.Mso_OnJia;	//判断为夹到刺后阶段
									mCurSickObj=tHit.transform.gameObject;
									MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
								}
							}
						}
						
					}else if(mSelfStatusIndex== (int)GameClipProcess.Mso_OnJia)	//已经夹到刺了
					{						
						Vector3 tLinePos=transform.TransformPoint(new Vector3(-30,-33,-1));
						Vector3 tLinePos2=transform.TransformPoint(new Vector3(-30,-33,1));
						RaycastHit tHit;
						if(Physics.Linecast(tLinePos,tLinePos2,out tHit))	//获取前方托盘信息
						{
							GameHospitalSickDatas tSick=tHit.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								if(tSick.mSickType == GameHospitalSickType.Tray)
								{
									mSelfStatusIndex=(int)GameClipProcess.Msf_InPlate;	//夹子阶段完成
									MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
								}
							}
						}
					}
				}
				break;
				//------------------------按钮为纱布------------------------
			case GameHospitalMessionType.WashMession:
				{
					if(mSelfStatusIndex== (int)WashProcess.mes_start)	//洗浴阶段检测
					{
						if(!mIsShouldShowTip)
						{
							if(!mIsToolComplete)
							StartCoroutine(selfTipData.StartTipEffect());
							mIsShouldShowTip=true;
						}
						
						if(mIsToolComplete)	return;

						//获取前方物体
						Vector3 tLinePos=transform.TransformPoint(new Vector3(0,0,1));
						Vector3 tLinePos2=transform.TransformPoint(new Vector3(0,0,-1));
						RaycastHit tHit;
						if(Physics.Linecast(tLinePos,tLinePos2,out tHit))
						{
							GameHospitalSickDatas tSick=tHit.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								//进行擦拭语音播放
								if(tSick.mSickType == GameHospitalSickType.Blot)
								{
									//----播放擦拭音频
									if(mWashAudioDuration < Time.time)	//频率达到指定间隔
									{
										// The next wash sound is held back for the clip's length,
										// e.g. at Time.time 5 with a 1.5 s clip the next one
										// starts no earlier than 6.5.
										mWashAudioDuration=Time.time+mHospitalController.GetEffectAudioLength(GameAudioClipType.Hospital_WashAudion);
										mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WashAudion);//播放
									}

									//----播放碰撞检测
									if(mToolWorkDuration < Time.time)	//频率达到指定间隔
									{
										// Each message lowers the blot alpha by 0.2: 1.0, 0.8,
										// 0.6, 0.4, about 0.2, then 0, so a fully visible blot
										// clears on the fourth or fifth hit, with float rounding
										// deciding which, after about half a second of contact.
										MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
										mToolWorkDuration=Time.time+0.1f;
									}
								}
							}
						}
					}
				}
				break;
				//------------------------按钮为注射杯------------------------
			case GameHospitalMessionType.InjectionMession:	//注射杯任务
				{
					if(mSelfStatusIndex== (int)InjectionProcess.Inj_Start)	//注射阶段检测
					{
						if(!mIsShouldShowTip)
						{
							if(!mIsToolComplete)
							StartCoroutine(selfTipData.StartTipEffect());
							mIsShouldShowTip=true;
						}
						if(mIsToolComplete)	return;

						// The target is in the 3D scene, so a local point of the UI tool is
						// projected to the screen by the UI camera and a ray is cast from the main
						// camera through that screen point.
						Vector3 tUIObjPos=transform.TransformPoint(new Vector3(-46,-49,0));	//注射器前方一点的uxcamera视窗坐标
						Vector3 tUIToScreenPos=GetUIToScreenPos(mUICamera,tUIObjPos);	//转化为世界射线碰撞检测屏幕坐标
						GameObject tScreenRayObj=GetMainCameraScreenRay(tUIToScreenPos);	//世界射线碰撞检测
						if(tScreenRayObj != null)
						{
							GameHospitalSickDatas tSick=tScreenRayObj.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								if(tSick.mSickType == GameHospitalSickType.Injection)
								{
									mSelfStatusIndex=(int)InjectionProcess.Inj_Pos;	//碰撞到注射器
									MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
								}
							}
						}
					}
				}
				break;
		//------------------------按钮为体温计------------------------
			case GameHospitalMessionType.ThermometerMession:	// 体温计任务
				{
					if(mSelfStatusIndex== (int)ThermometerProcess.Thm_none)	//体温计阶段检测
					{
						if(!mIsShouldShowTip)
						{
							mIsShouldShowTip=true;
							if(!mIsToolComplete)
							{
								StartCoroutine(selfTipData.StartTipEffect());
								// The thermometer slider starts from 0 on the first drag;
								// ResumeTargetItem sets it to 0.4 if the drag is abandoned.
								selfUISlider.value=0;
							}
						}
						if(mIsToolComplete)	return;

						Vector3 tUIObjPos=transform.TransformPoint(new Vector3(35,55,0));	//体温计前方一点的uxcamera视窗坐标
						Vector3 tUIToScreenPos=GetUIToScreenPos(mUICamera,tUIObjPos);	//转化为世界射线碰撞检测屏幕坐标
						GameObject tScreenRayObj=GetMainCameraScreenRay(tUIToScreenPos);	//世界射线碰撞检测
						if(tScreenRayObj != null)
						{
							GameHospitalSickDatas tSick=tScreenRayObj.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								if(tSick.mSickType == GameHospitalSickType.ThermometerCheck)
								{
									targetSickDataObj=tSick.gameObject;
									mSelfStatusIndex=(int)ThermometerProcess.Thm_pos;	//碰撞到体温计
									MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
								}
							}
						}
					}
				}
				break;
				//------------------------按钮为花洒------------------------
			case GameHospitalMessionType.SprayMession:	//喷雾枪任务
				{
					if(mSelfStatusIndex == (int)SprayProcess.Spy_start)	//等待花洒阶段
					{
						if(!mIsShouldShowTip)
						{
							if(!mIsToolComplete)
							StartCoroutine(selfTipData.StartTipEffect());
							mIsShouldShowTip=true;
							//花洒启动累吼
							selfParticel.Play();
							// The spray's dragged rotation is applied here rather than on press,
							// which skips it for this mission.
							transform.localEulerAngles=onDragedEular;

							// Starts the spray sound once per drag; ResumeTargetItem stops it when
							// the tool is released.
							mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SprayAudio,true,false);
						}
						if(mIsToolComplete)	return;

						Vector3 tLinePos=transform.TransformPoint(new Vector3(-35,56,-10));
						Vector3 tLinePos2=transform.TransformPoint(new Vector3(-35,56,10));
						RaycastHit tHit;
						if(Physics.Linecast(tLinePos,tLinePos2,out tHit))
						{
							GameHospitalSickDatas tSick=tHit.transform.GetComponent<GameHospitalSickDatas>();
							if(tSick!=null)
							{
								//判定已开始向疤痕处碰撞
								if(tSick.mSickType == GameHospitalSickType.Scar)
								{
									if(mSprayPersonAudioDuration < Time.time)	//频率达到指定间隔
									{
										mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SprayPersonAudio);
										// Character voice during spraying is gated to once every
										// 1.227 s.
										mSprayPersonAudioDuration=Time.time+1.227f;//播放音频
									}

									
									if(mToolWorkDuration < Time.time)	//频率达到指定间隔
									{
										MedicalToolsCollideMessage(tSick);	//发送碰撞完成消息
										mToolWorkDuration=Time.time+0.1f;
									}
								}
							}
						}
						
					}
				}
				break;
			}
		}
	}
	//----------------------------------------------------------
	//			工具接口
	//----------------------------------------------------------
	#region -- 物体拖曳接口
	/// <summary>
	/// 物体拖拽开始
	/// </summary>
	/// <param name="pObj">P object.</param>
	void OnDragStartItem(GameObject pObj)
	{
		OnPressItem(pObj,true);
	}
	/// <summary>
	/// 物体拖拽结束
	/// </summary>
	/// <param name="pObj">P object.</param>
	void OnDragEndItem(GameObject pObj)
	{
		OnPressItem(pObj,false);
	}
	/// <summary>
	/// 物体拖拽调用
	/// </summary>
	/// <param name="pObj">P object.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	void OnPressItem(GameObject pObj,bool pIsDown)
	{
		if(pIsDown)	//按下拖拽按钮
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio);

			mIsDragEnd=false;	//重置拖拽标记
			// Disabled for the whole drag; it is turned back on by the resume coroutines, by
			// ResetButtons, or at release once the tool is complete.
			GetComponent<Collider>().enabled=false;			//关闭碰撞（防止长按）
			// Tells the scene manager which mission is in progress; CompleteSelfMessionProgress
			// resets it to None.
			mHospitalController.SetCurMessionStep(selfMessionType);	//设置当前任务
			mCurScreenPos=Input.mousePosition;			//获取当前手指屏幕坐标
			mTargetPos=transform.position;					//重置拖拽目标
			selfChangeUIDepth.ChangeUIDepth(true);			//改变UI的深度
			mHospitalController.SetHospitalShieldActive(true);		//开启拖拽中，屏蔽触碰消息

			mUIDragDirection=UIDragDirection.None;			//重置拖拽方向
			//--------------------------拖拽按钮切换到拖拽属性
			transform.localScale=onDragedScale;					//按钮属性为变化后属性
			// The spray gets its rotation in Update, and a completed tool keeps its normal
			// rotation.
			if(selfMessionType != GameHospitalMessionType.SprayMession && !mIsToolComplete)
				transform.localEulerAngles=onDragedEular;
		}else
		{
			// Original goes home at once, a clip holding a thorn goes through ResumeClipTool, and
			// other stages such as Inj_Pos or Thm_pos do nothing here because the completion
			// coroutine moves the button back.
			switch(mSelfStatusIndex)
			{
			case (int)DragItemStatus.Original:
				transform.localScale=onNormalScale;				//拖拽按钮切换回原始属性
				transform.localEulerAngles=onNormalEular;
				StartCoroutine(ResumeTargetItem());		//小一点的延迟，返回效果
				break;
			case (int)GameClipProcess.Mso_OnJia:		//当前为夹子上
				if(selfMessionType == GameHospitalMessionType.ClipMession)
				StartCoroutine(ResumeClipTool());
				break;
			}
			// Set after the coroutines start, which is fine because they read it only after their
			// first wait.
			mIsDragEnd=true;			//拖拽结束标记
			//保证未触碰移动功能异常
			if(mIsToolComplete)
			{
				mIsShouldShowTip=false;
				GetComponent<Collider>().enabled=true;			//开启碰撞（防止单次触碰无法复原）
				mHospitalController.SetHospitalShieldActive(false);		//关闭触碰消息屏蔽
				mSelfStatusIndex=0;
				mIsCanMove=true;
			}
		}
	}
	/// <summary>
	/// 物体拖拽中状态调用
	/// </summary>
	/// <param name="pDragPos">P drag position.</param>
	/// <param name="pPos">P position.</param>
	void OnDragItemUpdate(GameObject pDragPos,Vector2 pPos)
	{
		// The absolute touch position is used, not the delta in pPos; the z of 0 is passed to the
		// UI camera's ScreenToWorldPoint.
		Vector3 tScreenPos=new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y,0);
		mTargetPos=GetScreenToUIWorldPos(tScreenPos);		//设置拖拽屏幕坐标，在update中自检
	}
	/// <summary>
	/// 物体拖拽复原
	/// </summary>
	IEnumerator ResumeTargetItem()
	{
		// Tweens local position to zero, back onto the button's parent anchor, over 0.3 s.
		iTween.MoveTo(this.gameObject,iTween.Hash("position",Vector3.zero,"islocal",true,"time",0.3f));
		if(mIsShouldShowTip)//结束提示
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip=false;
			//如果是喷雾消耗关闭粒子
			if(selfMessionType == GameHospitalMessionType.SprayMession)
				selfParticel.Stop();//关闭
			if(selfMessionType == GameHospitalMessionType.ThermometerMession && !mIsToolComplete)
				selfUISlider.value=0.4f;
			mHospitalController.StopEffectAudio();
		}
		// Matches the 0.3 s tween, so the button is home before collider, depth and shield are
		// restored.
		yield return new WaitForSeconds(0.3f);
		//如果放手处于停靠阶段
		if(mIsDragEnd)
		{
			GetComponent<Collider>().enabled=true;				//保证触发开启后归为碰撞
			selfChangeUIDepth.ChangeUIDepth(false);				//重置UI深度
			mHospitalController.SetHospitalShieldActive(false);		
			mUIDragDirection=UIDragDirection.None;				//重置为停靠阶段
		}
	}
	/// <summary>
	/// Resumes the clip tool.夹子的工具获取
	/// </summary>
	/// <returns>The clip tool.</returns>
	IEnumerator ResumeClipTool()
	{
		// The thorn hidden at pickup reappears where it was, since the clip was released before
		// reaching the tray.
		mCurSickObj.SetActive(true);						//重置手部
		targetChangeUISprite.spriteName="Hospital_Clip_Open";//临时方式
		//------对夹子按钮进行切换操作
		transform.localScale=onNormalScale;					//按钮属性为原始属性
		transform.localEulerAngles=onNormalEular;
		//结束提示
		if(mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip=false;
		}

		//------如果夹子异常碰撞到别的隔板拿出伤口清理后，本身已经重置了对象因此检测一遍
		mHospitalController.ShowOrHideTrayObj(false);

		iTween.MoveTo(this.gameObject,iTween.Hash("position",Vector3.zero,"islocal",true,"time",0.3f));
		yield return new WaitForSeconds(0.3f);
		// The stage is reset only after the tween, so an Update during the move still sees
		// Mso_OnJia.
		mSelfStatusIndex=(int)DragItemStatus.Original;//重置为停靠状态				
		//如果放手处于停靠阶段
		if(mIsDragEnd)
		{
			GetComponent<Collider>().enabled=true;				//保证触发开启后归为碰撞
			selfChangeUIDepth.ChangeUIDepth(false);				//重置UI深度
			mHospitalController.SetHospitalShieldActive(false);		
			mUIDragDirection=UIDragDirection.None;				//重置为停靠阶段
		}
	}
	#endregion
	//----------------------------------------------------------
	//					信息发送
	//----------------------------------------------------------
	//医疗工具碰撞物体信息接收
	void MedicalToolsCollideMessage(GameHospitalSickDatas pTempData)
	{
		//根据要碰撞的物体类型反馈相应信息
		switch(pTempData.mSickType)
		{	
			//---------------碰撞到刺
		case GameHospitalSickType.Thorn:
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_ClipCollideAudio);
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionOrClipPersonAudio);
			// The closed-clip sprite is chosen by thorn index, e.g. index 0 gives
			// "Hospital_Clip_Close_1".
			targetChangeUISprite.spriteName="Hospital_Clip_Close_"+(pTempData.mThornIndex+1);//临时方式
			mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainThron,GameCharacterAnimType.Hospital_CureIdle);
			pTempData.gameObject.SetActive(false);
			mHospitalController.ShowOrHideTrayObj(true);
		}
				break;
			//---------------碰撞到托盘
		case GameHospitalSickType.Tray:
		{
			targetChangeUISprite.spriteName="Hospital_Clip_Open";//临时方式
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InPlateAudio);
			//---将刺本身换个父物体
			mCurSickObj.transform.parent=mHospitalController.TrayObj.transform.parent;
			mCurSickObj.transform.position=mHospitalController.TrayObj.transform.position;
			mCurSickObj.GetComponent<Collider>().enabled=false;
			mCurSickObj.SetActive(true);
			mHospitalController.ShowOrHideTrayObj(false,mCurSickObj);
			mHospitalController.thornCompleteNum++;		//完成状态加入
			mSelfStatusIndex=(int)DragItemStatus.Original;
			// Compared with ==, so the mission finishes exactly when the third thorn lands.
			if(mHospitalController.thornCompleteNum == 3)	//完成后告知夹子任务完成
			{
				StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.ClipMession,null));
			}
		}	
				break;
			//---------------碰撞到细菌
		case GameHospitalSickType.Blot:
		{
			mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Wash,GameCharacterAnimType.Hospital_CureIdle);
			//--降低alpha
			float tTargetAlpha=pTempData.targetEffectSprite.alpha;
			tTargetAlpha-=0.2f;
			tTargetAlpha=Mathf.Clamp(tTargetAlpha,0,1f);
			pTempData.targetEffectSprite.alpha=tTargetAlpha;
			// Below 0.2 the blot counts as cleaned: it is hidden and counted, and the third one
			// finishes the wash.
			if(tTargetAlpha < 0.2f)
			{
				//---播放单个具体完成粒子
				mHospitalController.PlayTaskCompleteParticleEffect(pTempData.transform.position,true);
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio);
				pTempData.gameObject.SetActive(false);
				mHospitalController.washCompleteNum++;
				if(mHospitalController.washCompleteNum == 3)
				{
					// Moving to mws_end stops Update from probing further blots while the finish
					// runs.
					mSelfStatusIndex=(int)WashProcess.mws_end;
					StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.WashMession));//任务完成
				}
			}
		}
				break;
			//---------------碰撞到注射器
		case GameHospitalSickType.Injection:
		{
			mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainInjection,GameCharacterAnimType.Hospital_CureIdle);
			pTempData.gameObject.SetActive(false);
			// One injection hit finishes the mission; the target is passed along with it.
			StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.InjectionMession,pTempData));
		}
				break;
			//---------------碰撞到体温计
		case GameHospitalSickType.ThermometerCheck:
		{
			mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_Thermometer,WrapMode.Once);
			pTempData.gameObject.SetActive(false);
			// pTargetData is required here, because the thermometer branch of
			// CompleteSelfMessionProgress reads its position.
			StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.ThermometerMession,pTempData));
		}
				break;
			//---------------碰撞到伤痕
		case GameHospitalSickType.Scar:	//伤痕
		{
			mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_PainThron,GameCharacterAnimType.Hospital_CureIdle);
			//--降低alpha
			float tTargetAlpha=pTempData.targetEffectSprite.alpha;
			// Steps of 0.15 go 1.0, 0.85, 0.7, 0.55, 0.4, 0.25, 0.1, so a fully visible scar
			// clears on the sixth hit, about 0.6 s at the 0.1 s gate.
			tTargetAlpha-=0.15f;
			tTargetAlpha=Mathf.Clamp(tTargetAlpha,0,1f);
			pTempData.targetEffectSprite.alpha=tTargetAlpha;
			if(tTargetAlpha < 0.2f)
			{
				//---播放单个具体完成粒子
				mHospitalController.PlayTaskCompleteParticleEffect(pTempData.transform.position,true);
				mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio);
				pTempData.gameObject.SetActive(false);
				mHospitalController.sprayCompleteNum++;
				if(mHospitalController.sprayCompleteNum == 3)
				{
					// Particles stop as soon as the third scar is cleared, before the finish
					// sequence.
					selfParticel.Stop();
					StartCoroutine(CompleteSelfMessionProgress(GameHospitalMessionType.SprayMession));
				}
			}
		}
				break;
		}
	}
	//---------------------------------------------
	//		任务完成
	//---------------------------------------------
	/// <summary>
	/// Completes the message progress.通知专家表情开启任务转换
	/// </summary>
	/// <param name="pSelfType">P self type.</param>
	IEnumerator CompleteSelfMessionProgress(GameHospitalMessionType pSelfType,GameHospitalSickDatas pTargetData=null)
	{
		// Stops Update from probing while the finish plays; ResetButtons or a later release sets
		// it again.
		mIsCanMove=false;
		//强制提示消失
		selfTipData.StopTipEffect();
		// Spray and clip keep any effect audio still playing; the others stop it first.
		if(pSelfType != GameHospitalMessionType.SprayMession && pSelfType != GameHospitalMessionType.ClipMession)
			mHospitalController.StopEffectAudio();
		switch(pSelfType)
		{
		case GameHospitalMessionType.InjectionMession:		//第二页
			mHospitalController.secondPageMessionFinishedNum++;
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionOrClipPersonAudio);
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_InjectionWorkAudio);
			float tSliderStartValue=selfUISlider.value;
			// iTween calls ChangeThermometerSliderValue by name with each value, moving the slider
			// from its current value to 0.32 over 2 s.
			iTween.ValueTo(this.gameObject,iTween.Hash("from",tSliderStartValue,"to",0.32f,"time",2f,"onupdate","ChangeThermometerSliderValue"));	//播放过度动画
			yield return new WaitForSeconds(2f);
		break;
		case GameHospitalMessionType.ThermometerMession:
			Vector3 tOriPos=transform.position;		//保存自身初始坐标
			// The tool is moved to the target's UI position only long enough to turn an offset in
			// its own frame into a world point, then put back before tweening there.
			transform.position=GetWorldToUIWorldPos(pTargetData.transform.position);//设置自身位置为体温盒的坐标，便于后续计算
			Vector3 tUsangePos=transform.TransformPoint(new Vector3(-40,-50,0));	//着方位置
			transform.position=tOriPos;//重置坐标
			iTween.MoveTo(this.gameObject,iTween.Hash("position",tUsangePos,"time",0.2f));
			yield return new WaitForSeconds(0.2f);
			//指定随机值
			float tTargetValue=UnityEngine.Random.Range(0.6f,0.95f);
			iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",tTargetValue,"time",3.03f,"onupdate","ChangeThermometerSliderValue"));
			yield return new WaitForSeconds(3.03f);
			mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);
			break;
		case GameHospitalMessionType.ClipMession:
			mHospitalController.firstPageMessionFinishedNum++;
			break;
		case GameHospitalMessionType.SprayMession:
			mHospitalController.firstPageMessionFinishedNum++;
			break;
		case GameHospitalMessionType.WashMession:
			mHospitalController.firstPageMessionFinishedNum++;
			mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);
			break;
		}
		//对复原按钮排列
		yield return StartCoroutine(ResetButtons());
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);	//清除当前任务-防止过度点击头，-负正功能异常

		mHospitalController.GetMessionCompleteMessage(pSelfType);
	}
	/// <summary>
	/// 工具游戏完成后重置属性
	/// </summary>
	IEnumerator ResetButtons()
	{		
		transform.localScale=onNormalScale;				//按钮属性为原始属性
		transform.localEulerAngles=onNormalEular;
		//先飞出一个动画
		iTween.MoveTo(this.gameObject,iTween.Hash("position",Vector3.zero,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));

		yield return new WaitForSeconds(0.4f);

		//重置btn UI状态
		selfChangeUIDepth.ChangeUIDepth(false);		
		//播放粒子特效
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position,false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio);
		selfUIPlayTween.Play(true);	//射出特效

		// If the player has grabbed the button again, drag state is left alone and restored on
		// release instead.
		if(mIsDragEnd)
		{
			mHospitalController.SetHospitalShieldActive(false);		
			GetComponent<Collider>().enabled=true;				//保证触发开启后归为碰撞
			mSelfStatusIndex=(int)DragItemStatus.Original;
			//只要复原到第一阶段开启移动功能
			mIsCanMove=true;
			//结束提示
			mIsShouldShowTip=false;
		}

		//保证未触碰移动功能异常
		mIsToolComplete=true;

		
		if(selfMessionType == GameHospitalMessionType.ThermometerMession)	//体温计目标重新显示
		{
			// Re-shows the thermometer target hidden at the hit, so only the thermometer mission
			// needs targetSickDataObj.
			targetSickDataObj.SetActive(true);
		}
	}
	/// <summary>
	/// Changes the thermometer slider value.动态调用距离
	/// </summary>
	/// <param name="pValue">P value.</param>
	void ChangeThermometerSliderValue(float pValue)
	{
		// Receiver for the iTween "onupdate" callbacks; each tweened value goes straight into the
		// slider.
		selfUISlider.value=pValue;
	}
	/// <summary>
	/// Gets the screen UIC coord.偏移坐标换算
	/// </summary>
	/// <returns>The screen UIC coord.</returns>
	/// <param name="pCamera">P camera.</param>
	/// <param name="pPos">P position.</param>
	Vector3 GetUIToScreenPos(Camera pCamera,Vector3 pPos)
	{
		// Converts a UI-space world point to pixel coordinates through the given camera.
		return pCamera.WorldToScreenPoint(pPos);
	}
	/// <summary>
	/// 从视窗射线碰撞线检测
	/// </summary>
	/// <returns>The main camera screen ray.</returns>
	/// <param name="pScreenPos">P screen position.</param>
	GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
	{
		Ray tRay=mMainCamera.ScreenPointToRay(pScreenPos);
		RaycastHit hit;
		// Takes the first collider along the ray with no distance limit, so whatever is nearest
		// decides the hit.
		if(Physics.Raycast(tRay,out hit,Mathf.Infinity))	//以视线方向发射长射线
		{
			return hit.transform.gameObject;				//获取碰撞到对象
		}
		return null;
	}
	/// <summary>
	/// Gets the world to user interface world position.世界坐标转换为ui坐标
	/// </summary>
	/// <returns>The world to user interface world position.</returns>
	/// <param name="pPos">P position.</param>
	Vector3 GetWorldToUIWorldPos(Vector3 pPos)
	{
		Vector3 tScreenPos=mMainCamera.WorldToScreenPoint(pPos);	//世界坐标投射到屏幕坐标
		// The screen z returned by the main camera is its depth, and it is reused as the distance
		// for the UI camera's conversion.
		tScreenPos=mUICamera.ScreenToWorldPoint(tScreenPos);				//屏幕坐标转换到相机空间的ui坐标
		return tScreenPos;
	}
	Vector3 GetScreenToUIWorldPos(Vector3 pPos)
	{
		// Used for the finger position during a drag.
		return mUICamera.ScreenToWorldPoint(pPos);	
	}
}
