namespace Agilent.Telvelor.Licensing.Tests
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using Agilent.Telvelor.Licensing;
    using Xunit;

    public class LicenseTests
    {
        /// <summary>
        /// The keys written by GetObjectData must be the ones the deserializing constructor reads.
        /// </summary>
        [Fact]
        public void ExceptionSurvivesSerialization()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, new TelvelorLicenseException(-5, 7, 2, "no license"));
                stream.Position = 0;
                TelvelorLicenseException copy = (TelvelorLicenseException)formatter.Deserialize(stream);

                Assert.Equal("no license", copy.Message);
                Assert.Equal(-5, copy.MajorErrorNumber);
                Assert.Equal(7, copy.MinorErrorNumber);
                Assert.Equal(2, copy.SystemErrorNumber);
            }
        }

        /// <summary>
        /// The static constructor fills the table before its first read.
        /// </summary>
        [Fact]
        public void ErrorCodeTableIsSet()
        {
            Assert.Equal(-1, LicenseUtil.LmNoConfFile);
            Assert.Equal(-128, LicenseUtil.LmLastErrNo);
            Assert.Equal(3650000, LicenseUtil.LmForever);
        }

        /// <summary>
        /// The stand-in for the native engine always refuses; a null key never reaches it.
        /// </summary>
        [Fact]
        public void OkToDisplayAsksTheEngine()
        {
            Assert.False(LicenseUtil.OkToDisplay("KEY-1"));
            Assert.Equal("productKey", Assert.Throws<ArgumentNullException>(() => LicenseUtil.OkToDisplay(null)).ParamName);
        }
    }
}
