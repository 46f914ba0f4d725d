/*
 * Keeps released instances on a stack and hands them back out, making new ones with the factory
 * only when the stack is empty. CountAll counts instances made by Create, CountInactive is the
 * stack size, and CountActive is their difference. The create, get and release callbacks let
 * callers prepare or reset instances. Without a factory, default(T) is pooled.
 */
using System.Collections.Generic;

namespace TelraTia.Patterns.Pooling.Generic
{
	public class Pool<T>
	{
		public event System.Action<T> ActionOnCreate
		{
			add { m_ActionOnCreate += value; }
			remove { m_ActionOnCreate -= value; }
		}

		public event System.Action<T> ActionOnGet
		{
			add { m_ActionOnGet += value; }
			remove { m_ActionOnGet -= value; }
		}

		public event System.Action<T> ActionOnRelease
		{
			add { m_ActionOnRelease += value; }
			remove { m_ActionOnRelease -= value; }
		}

		public int CountAll { get; private set; }

		public int CountActive { get { return CountAll - CountInactive; } }

		public int CountInactive { get { return m_Instances.Count; } }

		private event System.Action<T> m_ActionOnCreate;

		private event System.Action<T> m_ActionOnGet;

		private event System.Action<T> m_ActionOnRelease;

		private System.Func<T> m_FactoryFunction;

		private readonly Stack<T> m_Instances = new Stack<T>();

		public Pool(System.Func<T> factoryFunction = null,
			System.Action<T> actionOnCreate = null,
			System.Action<T> actionOnGet = null,
			System.Action<T> actionOnRelease = null)
		{
			m_ActionOnCreate = actionOnCreate;
			m_ActionOnGet = actionOnGet;
			m_ActionOnRelease = actionOnRelease;
			m_FactoryFunction = factoryFunction ?? new System.Func<T>(CreateInstance);
		}

		~Pool()
		{
			Clear();

			m_ActionOnCreate = null;
			m_ActionOnGet = null;
			m_ActionOnRelease = null;

			m_FactoryFunction = null;
		}

		public void Clear()
		{
			if (m_Instances != null)
			{
				// Only pooled instances are forgotten; instances still handed out stay counted in
				// CountAll and so in CountActive.
				CountAll -= m_Instances.Count;
				m_Instances.Clear();
			}
		}

		public void Fill(int count)
		{
			// Taking all instances before releasing any forces new ones to be made. Fill(3) on a
			// pool holding 2 inactive creates one more and ends with 3 inactive, with the get and
			// release callbacks run on each.
			IList<T> instances = new List<T>();

			for (int i = 0; i < count; ++i)
			{
				T instance = Get();
				instances.Add(instance);
			}

			for (int i = 0; i < count; ++i)
			{
				T instance = instances[i];
				Release(instance);
			}

			instances.Clear();
		}

		public void Create()
		{
			T instance = m_FactoryFunction.Invoke();
			m_Instances.Push(instance);
			++CountAll;

			SafeInvoke(m_ActionOnCreate, instance);
		}

		public T Get()
		{
			if (m_Instances.Count == 0)
			{
				Create();
			}

			T instance = m_Instances.Pop();
			SafeInvoke(m_ActionOnGet, instance);
			return instance;
		}

		public T[] Get(int count)
		{
			List<T> instances = new List<T>();

			for (int i = 0; i < count; ++i)
			{
				T instance = Get();

				// Null instances, such as those from the default factory, are left out, so the
				// array can be shorter than count.
				if (instance != null)
				{
					instances.Add(instance);
				}
			}

			return instances.ToArray();
		}

		public void Release(T instance)
		{
			if (instance != null)
			{
				// The duplicate check compares against the top of the stack only, so it catches
				// releasing the same instance twice in a row.
				if (m_Instances.Count > 0)
				{
					T peek = m_Instances.Peek();

					if (ReferenceEquals(instance, peek))
					{
						throw new System.SystemException("Attempted to release an object that is already released to Pool.");
					}
				}

				SafeInvoke(m_ActionOnRelease, instance);

				m_Instances.Push(instance);
			}
		}

		public void Release(ICollection<T> instances)
		{
			foreach (T instance in instances)
			{
				Release(instance);
			}
		}

		private static void SafeInvoke(System.Action<T> action, T parameter)
		{
			if (action != null)
			{
				action(parameter);
			}
		}

		private static T CreateInstance()
		{
			return default(T);
		}
	}
}
