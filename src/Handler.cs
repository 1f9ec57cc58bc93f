/*
 * Wrap UnityAction delegates taking zero, one or two arguments, with Invoke skipping the call when
 * nothing is subscribed. As structs they are copied on assignment, and += builds a new delegate,
 * so listeners added through a copy never reach the original field; call these methods on the
 * stored field itself.
 */
using UnityEngine.Events;

public struct Handler
{
	private UnityAction handler;

	public void Invoke()
	{
		if (this.handler != null)
		{
			this.handler();
		}
	}

	public void AddListener(UnityAction listener)
	{
		this.handler += listener;
	}

	public void RemoveListener(UnityAction listener)
	{
		this.handler -= listener;
	}
}

public struct Handler<T0>
{
	private UnityAction<T0> handler;

	public void Invoke(T0 arg0)
	{
		if (this.handler != null)
		{
			this.handler(arg0);
		}
	}

	public void AddListener(UnityAction<T0> listener)
	{
		this.handler += listener;
	}

	public void RemoveListener(UnityAction<T0> listener)
	{
		this.handler -= listener;
	}
}

public struct Handler<T0, T1>
{
	private UnityAction<T0, T1> handler;

	public void Invoke(T0 arg0, T1 arg1)
	{
		if (this.handler != null)
		{
			this.handler(arg0, arg1);
		}
	}

	public void AddListener(UnityAction<T0, T1> listener)
	{
		this.handler += listener;
	}

	public void RemoveListener(UnityAction<T0, T1> listener)
	{
		this.handler -= listener;
	}
}
