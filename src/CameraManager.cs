using UnityEngine;

/// <summary>
/// 摄像机管理器
/// 主要用于获取串口2D坐标
/// </summary>
public class CameraManager : MonoBehaviourSingleton<CameraManager>
{

	private Camera mainCamera;		// 主摄像机
	private Camera uiCamera;		// UI摄像机
	private Camera backCamera;		// 背景摄像机


	/// <summary>
	/// Must be called before any conversion; until then each camera is null and every method
	/// returns Vector3.zero.
	/// </summary>
	public void CreateInstance()
	{
		mainCamera = Game.mainCamera;
		uiCamera = Game.uiCamera;
		backCamera = Game.cameraBack;

	}
	/// <summary>
	/// 世界坐标转化到屏幕坐标
	/// </summary>
	/// <returns>The to screen point.</returns>
	/// <param name="worldPos_">World position.</param>
	public Vector3 WorldToMainScreenPoint( Vector3 worldPos_ )
	{
		// A missing camera gives Vector3.zero, which callers cannot tell apart from a real origin
		// result.
		if( null == mainCamera )
		{
			return Vector3.zero;
		}
		
		return mainCamera.WorldToScreenPoint( worldPos_ );
	}

	/// <summary>
	/// 世界坐标到屏幕坐标
	/// </summary>
	/// <returns>The to screen point.</returns>
	/// <param name="worldPos_">World position.</param>
	public Vector3 WorldToUIScreenPoint( Vector3 worldPos_ )
	{
		if( null == uiCamera )
		{
			return Vector3.zero;
		}
		
		return uiCamera.WorldToScreenPoint( worldPos_ );
	}


	public Vector3 ScreenToMainWorldPoint( Vector3 screenPos_ )
	{
		if( null == mainCamera )
		{
			return Vector3.zero;
		}
		
		return mainCamera.ScreenToWorldPoint( screenPos_ );
	}

	public Vector3 ScreenToUIWorldPoint( Vector3 screenPos_ )
	{
		if(null == uiCamera)
		{
			return Vector3.zero;
		}

		return uiCamera.ScreenToWorldPoint( screenPos_ );
	}
}
