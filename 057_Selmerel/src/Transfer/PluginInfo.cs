/*
 * Describes a plugin by display name, assembly path, class name and its serialized state in
 * PluginXml, and turns that description back into a live IPluginBase. CreatePlugin loads the
 * assembly from the plugin directory and deserializes PluginXml into the named class;
 * CreateNewInstance builds a default instance from AssemblyPath as stored; UpdatePluginXml stores
 * a plugin's current state. Each of these wraps any failure in a TransferException with a
 * localized message, which Verify turns into a verification error.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	[Serializable]
	public class PluginInfo : IVerifiable
	{
		public string Name { get; set; }

		public string AssemblyPath { get; set; }

		public string ClassName { get; set; }

		public string PluginXml { get; set; }

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // A missing name adds an error but does not stop the load attempt below, so one call
            // can report both problems.
            if (string.IsNullOrEmpty(Name))
            {
                var message = string.Format(Localizable.Messages.NoPluginClassIsSelected.Text);
                context.Errors.Add(new VerificationMessage(message));
            }

            try
            {
                // Loads the plugin purely as a check. A null result from empty PluginXml or
                // AssemblyPath passes without error.
                CreatePlugin();
            }
            catch (TransferException ex)
            {
                var message = string.Format(Localizable.Messages.ErrorLoadingThePlugin_FollowingErrorWasDetectedP0.Text, ex.Message);
                context.Errors.Add(new VerificationMessage(message) { ErrorInfo = new ErrorInfo(ex) });
            }
        }

		public void UpdatePluginXml(IPluginBase plugin)
		{
			try
			{
				PluginXml = XmlConverter.ClassObjectToXml(plugin);
            }
			catch (Exception ex)
			{
				throw new TransferException(string.Format(Localizable.Messages.ErrorSerializingPluginP0_P1.Text, ClassName, ex.Message), ex);
			}
		}

		public IPluginBase CreatePlugin()
		{
            // With either value empty there is nothing to restore, so null is returned instead of
            // throwing, and callers must check for it.
            if (string.IsNullOrEmpty(PluginXml) || string.IsNullOrEmpty(AssemblyPath))
                return null;

            try
            {
                string targetFolder = AssemblyLoader.PluginDirectory;
                // Only AssemblyPath's file name is kept: for a stored path ending in Foo.dll, the
                // file loaded is Foo.dll inside the plugin directory.
                string assemblyFileName = FilePath.GetFileName(AssemblyPath);

                string targetPath = FilePath.Combine(targetFolder, assemblyFileName);

                var assembly = Assembly.LoadFrom(targetPath);
                // throwOnError true makes an unknown ClassName raise, and the catch turns that
                // into a TransferException.
                var type = assembly.GetType(ClassName, true);
                var plugin = (IPluginBase)PluginXml.XmlToClassObject(type);

                return plugin;
            }
			catch (Exception ex)
			{
				throw new TransferException(string.Format(Localizable.Messages.ErrorInitializingPluginP0_P1.Text, ClassName, ex.Message), ex);
			}
		}

		public IPluginBase CreateNewInstance()
		{
			try
			{
				// Unlike CreatePlugin, this loads from AssemblyPath exactly as stored and needs
				// the type to have a public parameterless constructor.
				var assembly = Assembly.LoadFrom(AssemblyPath);
				var type = assembly.GetType(ClassName, true);
				return (IPluginBase)Activator.CreateInstance(type);
            }
			catch (Exception ex)
			{
				throw new TransferException(string.Format(Localizable.Messages.ErrorCreatingNewInstanceOfThePluginP0_P1.Text, ClassName, ex.Message), ex);
			}
		}

		public void Clear()
		{
			// Uses empty strings rather than null, so after Clear, CreatePlugin returns null and
			// Verify reports the missing name.
			AssemblyPath = string.Empty;
			Name = string.Empty;
			ClassName = string.Empty;
			PluginXml = string.Empty;
		}
	}
}
