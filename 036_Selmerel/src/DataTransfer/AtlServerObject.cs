/*
 * Carries error info and an Id, which gets a new Guid on each construction.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataTransfer
{
	public class AtlServerObject
	{
		public AtlServerObject()
		{
			Id = Guid.NewGuid();
		}
		
		public ErrorInfo ErrorInfo { get; set; }

		public Guid Id { get; set; }
	}
}
