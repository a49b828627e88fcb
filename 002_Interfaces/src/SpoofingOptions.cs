/*
 * Command-line options bound by CommandLineParser: cliUrl and profileId must be given, profileId
 * must parse as a Guid, and dummySpoofing is an optional switch.
 */
using CommandLine;
using System;

#pragma warning disable 8618
// ReSharper disable once CheckNamespace
class SpoofingOptions
#pragma warning restore 8618
{
    #nullable disable
    [Option("cliUrl", Required = true)]
    public string CliUrl { get; set; }
    [Option("profileId", Required = true)]
    public Guid ProfileId { get; set; }
    [Option("dummySpoofing")]
    public bool DummySpoofing { get; set; }
    #nullable restore
}
