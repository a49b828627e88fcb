using System.Diagnostics;
using Xunit;

public class InstallerHelperTests
{
    private static int RunHelper(params string[] args)
    {
        var start = new ProcessStartInfo("mono", [Path.Combine(AppContext.BaseDirectory, "PrivotixInstallerHelper.exe"), ..args]);
        using var process = Process.Start(start);
        process.WaitForExit();
        return process.ExitCode;
    }

    [Fact]
    public void EmptiesTheFolderButForLogsTempAndTopLevelAppSettings()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            foreach (var file in new[] { "Logs/a.log", "Temp/b.tmp", "sub/Logs/c.log", "sub/appsettings.json", "appsettings.json", "app.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
                File.WriteAllText(Path.Combine(folder, file), file);
            }

            Assert.Equal(0, RunHelper(folder));
            Assert.Equal(["Logs", "Logs/a.log", "Temp", "Temp/b.tmp", "appsettings.json"],
                Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories)
                    .Select(entry => Path.GetRelativePath(folder, entry)).Order(StringComparer.Ordinal));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void NoArgumentExitsOneAndAMissingFolderCountsAsRemoved()
    {
        Assert.Equal(1, RunHelper());
        Assert.Equal(0, RunHelper(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
    }
}
