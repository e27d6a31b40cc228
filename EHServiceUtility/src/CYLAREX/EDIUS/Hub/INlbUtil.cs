/*
 * Declares queries for load-balancing clusters, their nodes and port rules, plus node control and
 * node-state watching. The nested Watcher ties a WMI event watcher's lifetime to an IDisposable:
 * it starts on construction and stops on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using Vanara.PInvoke;
using static System.Diagnostics.Debug;

namespace CYLAREX.EDIUS.Hub
{
  public interface INlbUtil
  {
    /// <summary>
    /// クラスター一覧取得.
    /// </summary>
    List<NlbUtil.Cluster> GetClusters(string host, string clusterIP, string clusterName);

    /// <summary>
    /// クラスターに含まれるノード一覧を取得.
    /// </summary>
    NlbUtil.NodeList GetNodes(string host, string clusterIP, string nodeComputerName);

    /// <summary>
    /// ノードが持つポートルールを取得.
    /// </summary>
    NlbUtil.PortRuleList GetPortRules(string nodeComputerName, string nodeName);

    /// <summary>
    /// ノードの状態変化を監視.
    /// </summary>
    IDisposable WatchNode(string host, Action<NlbUtil.Node> listener);

    NlbUtil.Code Control(NlbUtil.Node node, string action);

    /// <summary>
    /// IDisposableを返してくれるStart/Stopクラス
    /// </summary>
    public class Watcher : IDisposable
    {
      System.Management.ManagementEventWatcher eventWatcher { get; set; }
      public Watcher(ManagementEventWatcher eventWatcher)
      {
        this.eventWatcher = eventWatcher;
        // A null watcher is accepted; every call on it is then skipped.
        eventWatcher?.Start();
      }
      public void Dispose()
      {
        // Stop runs before Dispose so event delivery ends before the watcher is released.
        eventWatcher?.Stop();
        eventWatcher?.Dispose();
      }
    }
  }
}
