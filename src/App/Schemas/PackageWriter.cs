using App.Metadata;
using CodeGen;
using Facades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace App.Schemas;

/// <summary>
/// Turns relative output paths into Java package and import lines under the configured base
/// package.
/// </summary>
internal class PackageWriter : PackageWriterBase, IPackageWriter
{
	private readonly IPackageConfig? basePackage;

	public PackageWriter(IPackageConfig? packageProvider = null)
	{
		this.basePackage = packageProvider;
	}

	/// <summary>
	/// Extracts the package name from the specified relative path by converting path separators to dots and removing
	/// leading and trailing separators.
	/// </summary>
	/// <param name="relativePath">The relative file or directory path from which to extract the package name. Path segments are separated by forward
	/// slashes ('/') or backslashes ('\').</param>
	/// <returns>A package statement derived from the path segments, with each segment separated by a period
	/// ('.'). Uses the base package alone if the path is empty.</returns>
	public string FormatPackage(string relativePath)
	{
		// The default has to match the fallback in GeneratorFacade.RegisterServices so that
		// package lines and imports agree.
		var basePackageName = basePackage?.GetPackageName() ?? "com.evtenia.generated";
		// The trim runs before the backslash replace, so separators of either kind at the ends are
		// removed, for example "\\api\\dto\\" gives "api.dto".
		string package = relativePath
			.Trim('/', '\\')
			.Replace('\\', '/')
			.Replace('/', '.');

		if (string.IsNullOrEmpty(package))
			return "package " + basePackageName + ";";

		return "package " + basePackageName + "." + package + ";";
	}

	/// <summary>
	/// Generates an import statement for the specified class file reference.
	/// </summary>
	/// <param name="fileReference">The reference to the file containing the class to be imported. Must not be null.</param>
	/// <returns>A string containing the import statement for the referenced class, or an empty string if an import is not
	/// required.</returns>
	public string FormatImports(ImportSource fileReference)
	{
		if (string.IsNullOrEmpty(fileReference.ClassName))
			return string.Empty;

		// Explicit Imports win over Using. Using names are wrapped into ImportModel only when
		// Imports is null.
		List<ImportModel>? imports = fileReference.Imports
			?? fileReference.Using
				?.Select(using_ => new ImportModel { Name = using_ }).ToList();

		if (imports == null || !imports.Any())
		{
			// With no member list there is a single import, wildcard or not.
			if (fileReference.EndsWithWildcard == false)
			{
				return "import " + fileReference.ClassName + ";";
			}
			else
			{
				return "import " + fileReference.ClassName + ".*;";
			}
		}
		else
		{
			// A wildcard with members expands to one import per member, for example "import
			// a.B.C;". Without a wildcard the member list is ignored.
			if (fileReference.EndsWithWildcard)
			{
				StringBuilder sb = new();
				foreach (var import in imports)
				{
					if (sb.Length > 0)
						sb.AppendLine();
					sb.Append("import " + fileReference.ClassName + "." + import.Name + ";");
				}

				return sb.ToString();
			}
			else
			{
				return "import " + fileReference.ClassName + ";";
			}
		}
	}

	/// <summary>
	/// Computes the fully qualified import name of the specified type, or an empty string when it lies in the
	/// same directory as the current file.
	/// </summary>
	public string FormatFullName(string fileName, string typeFileName, string typeImportName)
	{
		var currentDir = GetNormalizedDirectory(fileName);
		var typeDir = GetNormalizedDirectory(typeFileName);
		// Types in the same directory share a package and need no import.
		if (currentDir == typeDir)
			return string.Empty;

		var basePackageName = basePackage?.GetPackageName() ?? "com.evtenia.generated";
		var package = typeDir.Replace('/', '.');
		// The ".java" suffix is removed, for example "dto" and "User.java" give
		// "com.evtenia.generated.dto.User" under the default package.
		var className = typeImportName.Replace(".java", "");

		if (string.IsNullOrEmpty(package))
			return basePackageName + "." + className;

		return basePackageName + "." + package + "." + className;
	}

	/// <summary>
	/// Returns the file extension for classes.
	/// </summary>
	public string FileExtension(Type type)
		=> ".java";

	/// <summary>
	/// Normalizes a directory path: converts backslashes to forward slashes and removes leading/trailing slashes.
	/// </summary>
	private static string GetNormalizedDirectory(string? path)
	{
		if (string.IsNullOrEmpty(path))
			return string.Empty;
		return path!.Replace('\\', '/').Trim('/');
	}
}
