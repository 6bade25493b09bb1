// Stand-in for UFPS, the scene's first-person player kit: the player's event handler with the events
// this project calls, the inventory, and the camera, input and crosshair components. Moving, aiming
// and drawing are the engine's and are not rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;

public class vp_Value<V>
{
	public Func<V> Get;
	public Action<V> Set;
	
	public vp_Value(Func<V> get, Action<V> set)
	{
		Get = get;
		Set = set;
	}
}

public class vp_Attempt<V>
{
	public Func<V, bool> Try;
	
	public vp_Attempt(Func<V, bool> attempt)
	{
		Try = attempt;
	}
}

public class vp_Message<V>
{
	/// <summary>
	/// The HUD's damage flash is drawn by the renderer, which is not rebuilt.
	/// </summary>
	public void Send(V value)
	{
	}
}

public class vp_FPPlayerEventHandler : MonoBehaviour
{
	/// <summary>
	/// Index in the inventory's weapon types of the weapon the player holds.
	/// </summary>
	public int CurrentWeaponIndex;
	float m_Health = 100;
	bool m_Pause;
	public readonly vp_Value<float> Health;
	public readonly vp_Value<bool> Pause;
	public readonly vp_Value<bool> AllowGameplayInput;
	public readonly vp_Value<int> CurrentWeaponAmmoCount;
	public readonly vp_Attempt<object> AddAmmo;
	public readonly vp_Message<float> HUDDamageFlash = new vp_Message<float>();
	
	public vp_FPPlayerEventHandler()
	{
		Health = new vp_Value<float>(() => m_Health, value => m_Health = value);
		Pause = new vp_Value<bool>(() => m_Pause, value => m_Pause = value);
		AllowGameplayInput = new vp_Value<bool>(() => GetComponent<vp_FPInput>().AllowGameplayInput,
			value => GetComponent<vp_FPInput>().AllowGameplayInput = value);
		CurrentWeaponAmmoCount = new vp_Value<int>(() => Weapons[CurrentWeaponIndex].LoadedAmmo,
			value => Weapons[CurrentWeaponIndex].LoadedAmmo = value);
		AddAmmo = new vp_Attempt<object>(TryAddAmmo);
	}
	
	List<vp_SimpleInventory.WeaponType> Weapons
	{
		get { return GetComponent<vp_SimpleInventory>().m_WeaponTypes; }
	}
	
	/// <summary>
	/// args is { weapon type name, rounds }: the rounds go to that weapon type.
	/// </summary>
	bool TryAddAmmo(object args)
	{
		object[] pair = (object[])args;
		vp_SimpleInventory.WeaponType weapon = Weapons.Find(w => w.Name == (string)pair[0]);
		if (weapon == null)
		{
			return false;
		}
		weapon.LoadedAmmo += (int)pair[1];
		return true;
	}
}

public class vp_SimpleInventory : MonoBehaviour
{
	public class WeaponType
	{
		public string Name;
		public int LoadedAmmo;
	}
	
	public List<WeaponType> m_WeaponTypes = new List<WeaponType>();
}

public class vp_FPCamera : MonoBehaviour
{
}

public class vp_FPInput : MonoBehaviour
{
	public bool AllowGameplayInput = true;
}

public class vp_SimpleCrosshair : MonoBehaviour
{
}

public static class vp_TimeUtility
{
	public static float TimeScale = 1;
}
