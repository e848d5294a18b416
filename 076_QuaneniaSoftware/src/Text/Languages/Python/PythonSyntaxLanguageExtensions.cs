using System;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Languages.Python
{

	/// <summary>
	/// Extension methods for the <see cref="ISyntaxLanguage"/> object.
	/// </summary>
	public static class PythonSyntaxLanguageExtensions
	{

		/// <summary>
		/// Gets the registered <see cref="IProject"/> object.
		/// </summary>
		/// <param name="language">An <see cref="ISyntaxLanguage"/>.</param>
		/// <returns>The <see cref="IProject"/> object registered with the specified language.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="language"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static IProject GetProject(this ISyntaxLanguage language)
		{
			if (language == null)
				throw new ArgumentNullException("language");
			// The project is held as a service on the language. This direct cast throws
			// InvalidCastException if the language does not implement IServiceLocator.
			return ((IServiceLocator)language).GetService<IProject>();
		}

		/// <summary>
		/// Registers an <see cref="IProject"/> object.
		/// </summary>
		/// <param name="language">An <see cref="ISyntaxLanguage"/>.</param>
		/// <param name="value">The <see cref="IProject"/> object to register with the specified language.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="language"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void RegisterProject(this ISyntaxLanguage language, IProject value)
		{
			// The value is not checked for null. Its static type is IProject, the same key that
			// GetProject and UnregisterProject use.
			if (language == null)
				throw new ArgumentNullException("language");
			((IServiceLocator)language).RegisterService(value);
		}

		/// <summary>
		/// Unregisters a registered <see cref="IProject"/> object.
		/// </summary>
		/// <param name="language">An <see cref="ISyntaxLanguage"/>.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="language"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static void UnregisterProject(this ISyntaxLanguage language)
		{
			// Like GetProject, this cast requires the language to implement IServiceLocator.
			if (language == null)
				throw new ArgumentNullException("language");
			((IServiceLocator)language).UnregisterService<IProject>();
		}

	}

}
