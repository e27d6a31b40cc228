/*
 * Queue enums: job priority, queue document kinds and the value types a queue job field may hold.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;
using CYLAREX.EDIUS.Hub.Models;


namespace CYLAREX.EDIUS.Hub.Models
{
	/// <summary>
	/// Values are explicit, so reordering the members does not change their numbers.
	/// </summary>
	public enum Priority { Low=100, Normal=500, High=1000 }

    public enum QueueDocType
    {
        Queue, QueueJob
    }

    public enum QueueJobDataType
    {
        Int32, Int64, UInt32, UInt64, String, Boolean, Double, DateTime, Object, ObjectArray,
        // read by CYLAREX.EDIUS.Hub.QueueService (a field whose sub-properties are never indexed)
        BinaryAttachment
    }
}
