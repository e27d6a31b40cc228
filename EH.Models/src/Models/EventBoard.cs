/*
 * Data shapes for change subscriptions and sleeps: a subscription holds filters that pair a
 * ChangeEvent with key-path patterns, and JobChange records one change with a long changeId, event
 * kind, time, key path and value. Sleep and Subscription rename their id properties in JSON to
 * sleepId and subscriptionId.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;

#nullable enable

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Any is the zero value, so a filter whose event is left unset reads as Any.
    /// </summary>
    public enum ChangeEvent { Any, Add, Remove, Update };

    public class Sleep
    {
        [JsonPropertyName("sleepId")]
        public Guid id { get; set; }
        public DateTime? creationTime { get; set; }
        public DateTime? expiry { get; set; }
    }

    public class Subscription
    {
        [JsonPropertyName("subscriptionId")]
        public string id { get; set; }
        public DateTime? expiry { get; set; }
        public ICollection<SubscriptionFilter> filters { get; set; }
    }

    public class SubscriptionFilter
    {
        public ChangeEvent @event { get; set; }
        public ICollection<string> keyPathPatterns { get; set; }
    }

    public class JobChange
    {
        public long changeId { get; set; }
        public ChangeEvent changeEvent { get; set; }
        public DateTime dataTime { get; set; }
        public string id { get; set; }
        public string keyPath { get; set; }
        public string value { get; set; }
    }
}
