/*
 * Copies files embedded in an assembly into a deployment directory on disk, creating that
 * directory and its parents as needed. Deploy either takes an explicit resource name or builds one
 * from the assembly name, prefix and file name, and a file already on disk is left untouched. Copy
 * failures surface as CPException.
 */
using System.Reflection;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class SystemFileDeployment
{
	private readonly Assembly _Assembly;
	private readonly string _DeploymentDirectory;
	private readonly string _ResourcePrefix;

	public SystemFileDeployment(Assembly assembly, string resourcePrefix, string deploymentDirectory)
	{
		_Assembly = assembly;
		_ResourcePrefix = resourcePrefix;
		_DeploymentDirectory = deploymentDirectory;
	}

	public void Deploy(string fileName, string fullResourcePath)
	{
		CreateDeploymentDirectory(_DeploymentDirectory);
		// The directory is created first so the file can be written into it.
		CheckAndDeployFile(fileName, fullResourcePath);
	}

	public void Deploy(string fileName)
	{
		CreateDeploymentDirectory(_DeploymentDirectory);
		CheckAndDeployFile(fileName, GetFullResourcePath(fileName));
	}

	private void CheckAndDeployFile(string fileName, string resourcePath)
	{
		var path = FilePath.Combine(_DeploymentDirectory, fileName);
		var exists = FilePath.FileExists(path);

		//if file already exists do not perform in-place upgrade
		if (exists)
			return;

		try
		{
			WriteResourceToFile(resourcePath, path);
		}
		catch (Exception ex)
		{
			// Also catches the CPException thrown for a missing resource and rewraps it with the
			// same message.
			throw new CPException(ex.Message, ex);
		}
	}

	private void WriteResourceToFile(string resourceName, string outputFilePath)
	{
		using var resourceStream = _Assembly.GetManifestResourceStream(resourceName);
		if (resourceStream == null)
		{
			throw new CPException(string.Format(Messages.ResourceP0NotFound.Text, resourceName));
		}

		try
		{
			using Stream output = CPFileStream.CreateWrite(outputFilePath);
			// Copies in 81920-byte chunks until Read returns 0, writing only the bytes actually
			// read.
			byte[] buffer = new byte[81920];
			int bytes;
			do
			{
				bytes = resourceStream.Read(buffer, 0, 81920);

				if (bytes != 0)
				{
					output.Write(buffer, 0, bytes);
				}
			} while (bytes != 0);
		}
		catch (IOException ioe)
		{
			// Only IOException gets the output path added; other errors reach the caller's wrapper
			// unchanged.
			throw new CPException(string.Format(Messages.ErrorCreatingSystemFileP0_P1.Text, outputFilePath, ioe.Message), ioe);
		}
	}


	public string GetFullResourcePath(string fileName)
	{
		// For assembly "App", prefix "Files" and file "a.xml" this gives "App.Files.a.xml".
		return $"{_Assembly.GetName().Name}.{_ResourcePrefix}.{fileName}";
	}

	public static void CreateDeploymentDirectory(string deploymentDirectory)
	{
		// A null or empty directory skips both validation and creation.
		if (string.IsNullOrEmpty(deploymentDirectory))
			return;

        if (!Common.IsFilePathValid(deploymentDirectory))
            throw new CPException(string.Format(Messages.InvalidFilePathP0.Text, deploymentDirectory));

        CreateDirectory(deploymentDirectory);
	}

	private static void CreateDirectory(string directory)
	{
        // Recursion stops at an empty or existing directory; the parent from
        // FilePath.GetDirectoryName is created before each child, so missing levels are built from
        // the top down.
        if (string.IsNullOrEmpty(directory) || FilePath.DirectoryExists(directory))
			return;

        CreateDirectory(FilePath.GetDirectoryName(directory, true));
        FilePath.CreateDirectory(directory);
	}
}
