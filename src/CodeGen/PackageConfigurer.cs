/*
 * Exposes project, module and output configuration over one OutputSettings instance given at
 * construction. The fluent configuration objects are built around that instance and passed to the
 * caller's callback, and every method returns this object as a FileDefinition so calls can chain.
 */
using Builders;
using CodeGeneration;
using Facades;
using Generation;
using System;

namespace CodeGen;

internal class PackageConfigurer : FileDefinition, IProjectConfigurer<FileDefinition>, IHandlerRegistry<FileDefinition>, IOutputConfigurer<FileDefinition>
{
	private readonly OutputSettings settings;

	public PackageConfigurer(OutputSettings settings)
	{
		this.settings = settings;
	}

	public FileDefinition Configure(Action<IProjectOptions> configure)
	{
		var config = new FluentProjectConfig(settings);
		configure(config);
		return this;
	}

	public FileDefinition Configure(Action<IModuleOptions> configure)
	{
		var config = new FluentModuleConfig(settings);
		configure(config);
		return this;
	}

	public FileDefinition ConfigureOutput(string name, string? path = null, string? fileName = null)
	{
		settings.Name = name;
		// No path makes the output path equal the name just set, and no file name falls back to
		// the settings' default file name.
		settings.OutputPath = path ?? settings.Name;
		settings.FileName = fileName ?? settings.DefaultFileName;
		return this;
	}
}
