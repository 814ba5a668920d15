using System;
using System.IO;
using Xunit;

namespace ExpressBiosInstaller.Tests
{
    /// <summary>
    /// Reads a package written to a temp folder of the tests' own. BiosInfo finds its folder and
    /// .bio file when first touched, so the folder is made before any test touches it.
    /// </summary>
    public class BiosInfoTests
    {
        static BiosInfoTests()
        {
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory().FullName);
            Directory.CreateDirectory(Path.GetTempPath() + BiosInfo.ExtractedFolder);
        }

        private static void WriteBio(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Path.GetTempPath() + BiosInfo.ExtractedFolder, "update.bio"), lines);
        }

        [Fact]
        public void ParseBioFileGivesTheVersionAfterTheToken()
        {
            WriteBio("Version A01.1.0.0.0.0", "$UBI A01.26.0.0.0.2 Release");
            Assert.Equal("A01.26.0.0.0.2", BiosInfo.ParseBioFile());
        }

        [Fact]
        public void ParseINFFileGivesTheFirstStandaloneNumber()
        {
            WriteBio("$UBI A01.26.0.0.0.2");
            Assert.Equal("26", BiosInfo.ParseINFFile());
        }

        [Fact]
        public void ParseBioFileWithoutTheTokenGivesEmpty()
        {
            WriteBio("Version A01.26.0.0.0.2");
            Assert.Equal("", BiosInfo.ParseBioFile());
        }
    }
}
