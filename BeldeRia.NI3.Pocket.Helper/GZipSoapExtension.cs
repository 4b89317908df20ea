/*
 * Compresses outgoing SOAP messages and decompresses incoming ones for web methods marked with
 * GZipSoapExtensionAttribute. ChainStream keeps the network stream and hands the SOAP pipeline a
 * MemoryStream in its place, so the serializer writes into memory and the deserializer reads from
 * memory. ProcessMessage then moves bytes between the two: after serialization it compresses the
 * memory contents into the network stream, and before deserialization it decompresses the network
 * stream into memory. ChainStream sets both stream fields and must run before ProcessMessage
 * reaches those stages.
 */
using System;
using System.IO;
using Xceed.Compression;
using System.Security.Permissions;
using System.Web.Services.Protocols;

namespace BeldeRia.NI3.Pocket.Helper
{
    public class GZipSoapExtension : SoapExtension
    {
        private Stream m_intermediateStream = null;
        private Stream m_originalStream = null;

        public override object GetInitializer(LogicalMethodInfo methodInfo,
           SoapExtensionAttribute attribute)
        {
            // The attribute instance is returned as the initializer, or null if the method lacks
            // one; Initialize does not read it.
            return methodInfo.GetCustomAttribute(typeof(GZipSoapExtensionAttribute))
               as GZipSoapExtensionAttribute;
        }

        public override object GetInitializer(Type webServiceType)
        {
            
            return null;
        }

        public override void Initialize(object initializer)
        {
            Xceed.Compression.Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";
        }

        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    break;
                case SoapMessageStage.AfterSerialize:
                    // Write compressed SOAP messages.
                   
                    m_intermediateStream.Position = 0;
                    using (CompressedStream zipOutputStream =
                       new CompressedStream(m_originalStream))
                    {
                        zipOutputStream.Transient = true;

                        // Write the compressed message out.
                        StreamCopy(m_intermediateStream, zipOutputStream);
                    }
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    // Read compressed SOAP messages.
                    using (CompressedStream zipInputStream =
                       new CompressedStream(m_originalStream))
                    {
                        zipInputStream.Transient = true;

                        // Read the compressed message from the network.
                        StreamCopy(zipInputStream, m_intermediateStream);
                    }

                    // Prepare the stream to be read.
                    m_intermediateStream.Position = 0;
                    break;
                case SoapMessageStage.AfterDeserialize:
                    break;
                default:
                    break;
            }
        }


        public override Stream ChainStream(Stream stream)
        {
            m_originalStream = stream;
            // A fresh buffer is created for each chained message, and ProcessMessage relies on it
            // being this instance.
            m_intermediateStream = new MemoryStream();
            return m_intermediateStream;
        }

        // Copy one stream to another.
        private void StreamCopy(Stream source, Stream destination)
        {
            int bytesRead;
            // 2048*32 gives a 65,536-byte buffer.
            byte[] buffer = new byte[2048*32];

            // Read returns 0 only at the end of the source, which ends the loop; a partial read
            // writes just bytesRead bytes.
            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
                destination.Write(buffer, 0, bytesRead);
            destination.Flush();
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class GZipSoapExtensionAttribute : SoapExtensionAttribute
    {
        /// <summary>
        /// Stays 0 unless set on the attribute.
        /// </summary>
        private int priority = 0;

        public override Type ExtensionType
        {
            get { return typeof(GZipSoapExtension); }
        }

        public override int Priority
        {
            get { return this.priority; }
            set { priority = value; }
        }
    }
}
