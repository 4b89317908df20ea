// Stand-in for Xceed.Compression's CompressedStream, a commercial library that no package registry
// serves. It compresses what is written to it into the inner stream and decompresses what is read
// from it, handing the work on to System.IO.Compression's GZipStream.
using System;
using System.IO;
using System.IO.Compression;

namespace Xceed.Compression
{
    public class CompressedStream : Stream
    {
        private readonly Stream _Inner;
        private GZipStream _GZip;

        public CompressedStream(Stream inner)
        {
            _Inner = inner;
        }

        /// <summary>True leaves the inner stream open when this stream is disposed.</summary>
        public bool Transient { get; set; }

        private GZipStream GZip(CompressionMode mode)
        {
            if (_GZip == null) _GZip = new GZipStream(_Inner, mode, true);
            return _GZip;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return GZip(CompressionMode.Decompress).Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            GZip(CompressionMode.Compress).Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (_GZip != null) _GZip.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_GZip != null) _GZip.Dispose();
                if (!Transient) _Inner.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return _Inner.CanRead; } }
        public override bool CanWrite { get { return _Inner.CanWrite; } }
        public override bool CanSeek { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }

    /// <summary>Stand-in for Xceed's Licenser: it keeps the key it is given and checks nothing.</summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }
}
