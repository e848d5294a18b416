namespace QuaneniaSoftware.Text.Languages.Python.Reflection {
	/// <summary>
	/// Represents a static provider of the default package repository.
	/// </summary>
    public static class AmbientPackageRepositoryProvider {
		/// <summary>
		/// One shared value for the whole process; it stays null until a caller sets it.
		/// </summary>
		private static IPackageRepository repository;

		/// <summary>
		/// Gets or sets the default repository.
		/// </summary>
		public static IPackageRepository Repository {
			get { return repository; }
			set { repository = value; }
		}
	}
}
