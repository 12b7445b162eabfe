/*
 * Wraps a Unity container so callers register type mappings, singletons and instances and resolve
 * them by type or name. Each call forwards to the one container built in the constructor, so
 * registrations must precede the resolves that need them.
 */
namespace ALRATO.DI
{
	using Unity;
	using Unity.Lifetime;

	public class DIContainer : IDIContainer
	{
		private readonly IUnityContainer mUnityContainer;

		public DIContainer()
		{
			// Adding Diagnostic here makes it apply to every later registration and resolve.
			mUnityContainer = new UnityContainer()
				.AddExtension(new Diagnostic());
		}

		public void RegisterType<TFrom, TTo>() where TTo : TFrom
		{
			_ = mUnityContainer.RegisterType<TFrom, TTo>();
		}

		public void RegisterType<TFrom, TTo>(string name) where TTo : TFrom
		{
			_ = mUnityContainer.RegisterType<TFrom, TTo>(name);
		}

		public void RegisterTypeSingleton<TFrom1, TFrom2, TTo>() where TTo : TFrom1, TFrom2
		{
			// The concrete type and each interface mapping get a container-controlled lifetime, so
			// repeated resolves through one registration return a cached instance.
			_ = mUnityContainer.RegisterType<TTo>(new ContainerControlledLifetimeManager());
			_ = mUnityContainer.RegisterType<TFrom1, TTo>(new ContainerControlledLifetimeManager());
			_ = mUnityContainer.RegisterType<TFrom2, TTo>(new ContainerControlledLifetimeManager());
		}

		public void RegisterTypeSingleton<TFrom, TTo>() where TTo : TFrom
		{
			_ = mUnityContainer.RegisterType<TTo>(new ContainerControlledLifetimeManager());
			_ = mUnityContainer.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
		}

		public void RegisterInstance<TFrom, TTo>(TTo obj) where TTo : TFrom
		{
			_ = mUnityContainer.RegisterInstance((TFrom)obj, new ContainerControlledLifetimeManager());
		}

		public void RegisterInstance<T>(T obj)
		{
			_ = mUnityContainer.RegisterInstance(obj);
		}

		public T Resolve<T>()
		{
			return mUnityContainer.Resolve<T>();
		}

		public T Resolve<T>(string name)
		{
			return mUnityContainer.Resolve<T>(name);
		}
	}
}
