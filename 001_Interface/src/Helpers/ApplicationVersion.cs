/*
 * Builds version text from the assembly's informational version, adding "(DEV)" unless the app is
 * running as a ClickOnce network deployment.
 */
using System;
using System.Deployment.Application;
using System.Reflection;

namespace Interface.Helpers;

public class ApplicationVersion
{
	public static string RawVersion
		=> (Attribute.GetCustomAttribute( Assembly.GetExecutingAssembly(), typeof( AssemblyInformationalVersionAttribute ) ) as AssemblyInformationalVersionAttribute).InformationalVersion;

	public static string DisplayVersion
		=> $"{RawVersion} {(ApplicationDeployment.IsNetworkDeployed ? string.Empty : "(DEV)")}";
}
