/*
 * Logs events and errors to App Center and the console, and queues audit records in memory until
 * EmptyQueueToRealm writes them through the AuditAction. LogToRealm both queues and logs. Queued
 * records are saved only when EmptyQueueToRealm is called, and Dispose discards them.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using FenraLin.Database;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using System;
using System.Collections.Generic;

namespace FenraLin.Services
{
    public class AuditProvider : IDisposable
    {
        private AuditAction _auditAction;
        private List<QueuedAudit> _audits = new List<QueuedAudit>();

        public AuditProvider(AuditAction auditAction)
        {
            _auditAction = auditAction;
            // Mutates the supplied AuditAction, so the flag is set for every other holder of that
            // same object.
            _auditAction.MuteProviderRequests = true;
        }

        public void Dispose()
        {
            _audits?.Clear();
        }

        /// <summary>
        /// Empty group or description values are left out of the properties. An exception routes to
        /// Crashes.TrackError; otherwise the group becomes the Analytics event name. isConsoleOnly
        /// suppresses both, while console output always happens.
        /// </summary>
        public void Log(string group, string description, bool isConsoleOnly = false, Exception ex = null)
        {
            var properties = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(group))
                properties.Add("Group", group);

            if (!string.IsNullOrEmpty(description))
                properties.Add("Description", description);

            if (ex != null)
            {
                if(!isConsoleOnly) Crashes.TrackError(ex, properties);
                System.Console.WriteLine(group + " : " + description + " - " + ex.Message);
            }
            else
            {
                if (!isConsoleOnly) Analytics.TrackEvent(group, properties);
                System.Console.WriteLine(group + " : " + description + " ");
            }     
        }

        public void LogToRealm(AuditType auditType, string description, bool isConsoleOnly, Exception ex = null)
        {
            // The timestamp is local time taken when the record is queued, not when it is saved.
            _audits.Add(new QueuedAudit
            {
                AuditType = auditType,
                Description = description,
                Updated = DateTime.Now
            });

            Log(auditType.ToString(), description, isConsoleOnly, ex);
        }

        private class QueuedAudit
        {
            public AuditType AuditType;
            public String Description;
            public DateTime Updated;
        }

        public void EmptyQueueToRealm()
        {
            foreach (var audit in _audits)
            {
                _auditAction.Save(new Audit
                {
                    AuditType = audit.AuditType,
                    Description = audit.Description,
                    Updated = audit.Updated
                });
            }
            // If a Save throws, Clear is not reached and every queued record remains in the list.
            _audits.Clear();
        }
    }
}
