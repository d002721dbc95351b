using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Reflection;
using KJ;

/// <summary>
///	The button under the pointer. A press calls its engage delegate; a release calls its disengage
///	delegate and its action, each only when KJInput lets this button through.
/// </summary>
public class KJButtonCore : KJInteractable, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	///	Methods the view links to the press and the action, as "Type.Method" of a component on this
	///	object or above it.
	/// </summary>
	[SerializeField] private string engageMethod;
	[SerializeField] private string actionMethod;

	private VoidDelegate engageDelegate;
	private VoidDelegate disengageDelegate;
	private VoidDelegate actionDelegate;
	private IntDelegate intActionDelegate;
	private int intActionValue;

	private void Awake()
	{
		if (!string.IsNullOrEmpty(engageMethod))
			engageDelegate = Link(engageMethod);

		if (!string.IsNullOrEmpty(actionMethod))
			actionDelegate = Link(actionMethod);
	}

	/// <summary>
	///	The delegate of a method that the view names.
	/// </summary>
	private VoidDelegate Link(string method)
	{
		string[] parts = method.Split('.');
		Type type = GetType().Assembly.GetType(parts[0]);
		MethodInfo info = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, Type.EmptyTypes, null);

		if (info.IsStatic)
			return (VoidDelegate)Delegate.CreateDelegate(typeof(VoidDelegate), info);

		return (VoidDelegate)Delegate.CreateDelegate(typeof(VoidDelegate), gameObject.GetComponentInParent(type), info);
	}

	#region Delegates
	public void SetDisengageDelegate(VoidDelegate method)
	{
		disengageDelegate = method;
	}

	public void SetActionDelegate(VoidDelegate method)
	{
		actionDelegate = method;
		intActionDelegate = null;
	}

	/// <summary>
	///	The action gets the given value when the button is released.
	/// </summary>
	public void SetActionDelegate(IntDelegate method, int value)
	{
		intActionDelegate = method;
		intActionValue = value;
		actionDelegate = null;
	}
	#endregion

	#region Pointer
	public void OnPointerDown(PointerEventData eventData)
	{
		if (KJInput.IsAllowed(this) && engageDelegate != null)
			engageDelegate();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!KJInput.IsAllowed(this))
			return;

		if (disengageDelegate != null)
			disengageDelegate();

		if (actionDelegate != null)
			actionDelegate();
		else if (intActionDelegate != null)
			intActionDelegate(intActionValue);
	}
	#endregion
}
