/*
 * Hands out unique Int32 tickets and keeps one value per ticket in a dictionary guarded by a
 * reader-writer lock. NewTicket reserves a key with the default value, Set fills it, Get reads it
 * and Remove frees the key.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace WebSupergoo.TaskGarden.Core {
	internal class TicketMachine<TValue> {
		private Int32 m_castrated;
		private Dictionary<Int32, TValue> m_tickets = new Dictionary<Int32, TValue>();
		private ReaderWriterLock m_lock = new ReaderWriterLock();
		internal int MaxValue = Int32.MaxValue;

		public TicketMachine() {}

		private void RunNicelyWithReadLock(NiceThunk t) {
			// Waits up to 300000 ms for the lock, and ReaderWriterLock throws ApplicationException
			// if that runs out.
			m_lock.AcquireReaderLock(300000);
			try {
				t();
			} finally {
				m_lock.ReleaseReaderLock();
			}
		}

		private void RunNicelyWithWriteLock(NiceThunk t) {
			m_lock.AcquireWriterLock(300000);
			try {
				t();
			} finally {
				m_lock.ReleaseWriterLock();
			}
		}

		public Int32 Count {
			get {
				var result = 0;
				RunNicelyWithReadLock(delegate{result = m_tickets.Count;});
				return result;
			}
		}

		public bool Contains(Int32 key) {
			bool result = false;
			RunNicelyWithReadLock(delegate{result = m_tickets.ContainsKey(key);});
			return result;
		}

		/// <summary>
		/// Skips keys in use, wrapping to 0 after MaxValue: with 0 and 1 pending and m_castrated at
		/// 0, it returns 2 and leaves m_castrated at 3.
		/// </summary>
		public Int32 NewTicket() {
			var result = 0;
			RunNicelyWithWriteLock(delegate {
				if (m_tickets.Count == MaxValue) {
					throw new OverflowException(LocalizableStrings.MachineTooManyPendingTickets);
				}
				while (m_tickets.ContainsKey(m_castrated)) {
					if (m_castrated == MaxValue) {
						m_castrated = 0;
					} else {
						m_castrated++;
					}
				}
				result = m_castrated;
				m_tickets.Add(result, default(TValue));
				m_castrated++;
			});

			return result;
		}

		public TValue Get(Int32 key) {
			TValue result = default(TValue);
			RunNicelyWithReadLock(delegate{result = m_tickets[key];});
			return result;
		}

		public void Set(Int32 key, TValue value) {
			RunNicelyWithWriteLock(delegate{m_tickets[key] = value;});
		}

		public void Remove(Int32 key) {
			RunNicelyWithWriteLock(delegate{m_tickets.Remove(key);});
		}

		private delegate void NiceThunk();
	}
}
