/*
 * Storage contract for scheduled jobs: list, load by id, save, signal changes through
 * ItemModified, and delete or update the next run within the caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
	public interface IScheduleItemPersister<T> where T : ScheduledJob
	{
		List<T> GetItems();
		T LoadJob(long id);
		T SaveJob(T job);
		event EventHandler<ScheduleItemEventArgs<T>> ItemModified;
		void DeleteJob(T job, IDbConnection connection, IDbTransaction transaction);
		void UpdateNextRunTimer(T job, IDbConnection connection, IDbTransaction transaction);
	}
}
