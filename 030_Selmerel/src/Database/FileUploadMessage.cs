/*
 * Describes a streamed upload in which the FileId travels as a header the receiver must
 * understand.
 */
using System;
using System.Data.Common;
using System.IO;
using System.ServiceModel;
using Selmerel.Core;

namespace Selmerel.Database
{
	[MessageContract]
	public class FileUploadMessage
	{
		[MessageHeader(MustUnderstand = true)]
		public Guid FileId;

		[MessageBodyMember(Order = 1)]
		public Stream FileByteStream;
	}
}
