/*
 * Registration and resolve contract; a name given to RegisterType is the one later passed to
 * Resolve.
 */
namespace ALRATO.DI
{
	public interface IDIContainer
	{
		void RegisterType<TFrom, TTo>() where TTo : TFrom;
		void RegisterType<TFrom, TTo>(string name) where TTo : TFrom;

		void RegisterTypeSingleton<TFrom, TTo>() where TTo : TFrom;
		void RegisterTypeSingleton<TFrom1, TFrom2, TTo>() where TTo : TFrom1, TFrom2;

		void RegisterInstance<T>(T obj);

		T Resolve<T>();
		T Resolve<T>(string name);
	}
}
