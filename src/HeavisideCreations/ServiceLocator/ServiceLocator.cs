/*
 * Keeps one service per registered type. Registering the same type again replaces the earlier
 * service, and resolving an unregistered type throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

namespace HeavisideCreations.ServiceLocator
{
	public static class ServiceLocator
	{
		static readonly Dictionary<Type, object> s_Services = new Dictionary<Type, object>();

		public static void Register<T>(T service)
		{
			s_Services[typeof(T)] = service;
		}

		public static T Resolve<T>()
		{
			return (T)s_Services[typeof(T)];
		}
	}
}
