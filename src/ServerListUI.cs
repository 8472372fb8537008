/*
 * Fills a UI panel with one row per open room from PhotonNetwork.GetRoomList, reusing pooled rows
 * and spreading the work over frames. PopulateServerList starts ServerListPopulateCor, which parks
 * all rows under trashBin, refills them in order, drops extra rows and moves the rest back under
 * panel. A shared flag then blocks new refreshes for three seconds. SetHighlighedElement passes
 * the given row's room to NetworkLauncher.SelectRoom and clears the highlight on the other rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerListUI : MonoBehaviour
{
    public GameObject serverListElement;
    public GameObject cooldownPanel;
    public Transform panel;
    public Transform trashBin;
    /// <summary>
    /// Rows in display order; index k holds the row for the (k+1)-th valid room of the last
    /// refresh.
    /// </summary>
    List<ServerListElementUI> serverList;
    GameObject selectedObject;
    string roomName, roomVersion;
    object serverPassObj, serverNameObj, roomVersionObj, roomDifficultyObj, roomMapObj, roomModeObj, gameNameObj;
    bool gameVersionCoincides;
    /// <summary>
    /// True while a refresh runs and for three seconds after it; PopulateServerList returns at once
    /// while it is set.
    /// </summary>
    bool serverListPopulateCooldown;

    NetworkLauncher networkLauncher;
    void Awake()
    {
        networkLauncher = GetComponent<NetworkLauncher>();

        serverListElement.CreatePool(1);
        cooldownPanel.SetActive(false);
    }

    public void OnEnable()
    {
        if (serverList == null)
        {
            serverList = new List<ServerListElementUI>();
        }
        // The coroutine runs up to its first yield inside this call, so with no rooms or fewer
        // than three valid ones the list is complete before the scan below.
        PopulateServerList();
        var list = panel.GetComponentsInChildren<ServerListElementUI>();
        for(int i = 0; i < list.Length; i++)
        {
            list[i].ServerListUI = this;
            // Rows that the list already holds, from a populate that ended at once or an earlier
            // enable, are not added twice.
            if (!serverList.Contains(list[i]))
                serverList.Add(list[i]);
        }

        // A failed check sets NetworkInitialized and saves it, so it stays set; from then on every
        // enable forces NetworkVersion to "0", and only rooms with version "0" or no version count
        // as matching.
        if (!DNSChecker.CheckDNS())
        {
            PlayerPrefs.SetInt("NetworkInitialized", 1);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.GetInt("NetworkInitialized", 0) == 1)
        {
            GetComponent<NetworkLauncher>().NetworkVersion = "0";
        }
    }

    public void SetHighlighedElement(ServerListElementUI element)
    {
        for(int i = 0; i < serverList.Count; i++)
        {
            serverListElementUI = serverList[i];
            if (serverListElementUI == element)
            {
                // Only the launcher is told about the matched row; that row's own highlight is
                // left unchanged here.
                networkLauncher.SelectRoom(serverListElementUI.Version, serverListElementUI.RoomName, 
                    serverListElementUI.RoomPassword);
            }
            else
            {
                serverListElementUI.SetHighlighted(false);
            }
        }
    }
    public void PopulateServerList()
    {
        if (serverListPopulateCooldown)
        {
            return;
        }
        StartCoroutine(ServerListPopulateCor());
    }

    IEnumerator ServerListPopulateCor()
    {
        serverListPopulateCooldown = true;

        int hostDataCount = 0, availableRowsCount = 0, rowsInFrame = 0;
        RoomInfo[] hostData = PhotonNetwork.GetRoomList();
        if(hostData != null)
        {
            // Rows leave the panel while they are refilled and come back in list order at the end.
            cooldownPanel.SetActive(true);
            for (int i = 0; i < serverList.Count; i++)
            {
                serverList[i].transform.SetParent(trashBin, false);
            }
            for (int i = 0; i < hostData.Length; i++)
            {
                host = hostData[i];
                if (!host.IsOpen)
                {
                    continue;
                }
                roomName = host.Name;
                roomVersionObj = host.CustomProperties["version"];
                // A room with no version property is treated as version "0".
                if(roomVersionObj == null)
                {
                    roomVersion = "0";
                }
                else
                {
                    roomVersion = roomVersionObj.ToString();
                }
                if(roomVersion != networkLauncher.NetworkVersion)
                {
                    gameVersionCoincides = false;
                }
                else
                {
                    gameVersionCoincides = true;
                }
                serverPassObj = host.CustomProperties["pass"];
                serverNameObj = host.CustomProperties["name"];
                roomMapObj = host.CustomProperties["map"];
                roomModeObj = host.CustomProperties["mode"];
                roomDifficultyObj = host.CustomProperties["diff"];

                // Rooms missing any of pass, name, map, mode or diff are skipped without taking a
                // row.
                if (roomVersion != null && serverPassObj != null && serverNameObj != null 
                    && roomMapObj != null && roomModeObj != null && roomDifficultyObj != null)
                {
                    hostDataCount++;
                    rowsInFrame++;
                    // Rows are reused by position and spawned only when the list runs short; 7
                    // valid rooms with 4 rows reuse rows 1-4 and spawn 3.
                    if (hostDataCount > serverList.Count)
                    {
                        row = serverListElement.Spawn(trashBin);
                        serverListElementUI = row.GetComponent<ServerListElementUI>();
                        serverListElementUI.ServerListUI = this;
                        serverList.Add(serverListElementUI);
                    }
                    else
                    {
                        serverListElementUI = serverList[hostDataCount - 1];
                    }
                    serverListElementUI.SetServerListElement(gameVersionCoincides, roomName, roomVersion, serverPassObj.ToString(), serverNameObj.ToString(),
                        host.PlayerCount + "/" + host.MaxPlayers, roomMapObj.ToString(), roomModeObj.ToString(), roomDifficultyObj.ToString());

                    // Yielding after every third filled row spreads a long list over frames; 7
                    // rooms take three frames.
                    if(rowsInFrame >= 3)
                    {
                        rowsInFrame = 0;
                        yield return null;
                    }
                }
            }
            if(serverList.Count > hostDataCount)
            {
                // Extra rows are recycled from the end; with 5 rows and 2 rooms, rows 5, 4 and 3
                // are removed.
                while(serverList.Count > hostDataCount)
                {
                    availableRowsCount = serverList.Count;
                    serverList[availableRowsCount - 1].gameObject.Recycle();
                    serverList.RemoveAt(availableRowsCount - 1);
                }
            }
            for (int i = 0; i < serverList.Count; i++)
            {
                rowTransform = serverList[i].transform;
                if (rowTransform.parent != panel)
                {
                    rowTransform.SetParent(panel, false);
                }
            }
        }
        else
        {
            for (int i = 0; i < serverList.Count; i++)
            {
                serverList[i].gameObject.Recycle();
            }
            serverList.Clear();
        }

        cooldownPanel.SetActive(false);
        // The cooldown coroutine sets the flag again and holds it for three seconds before another
        // refresh can start.
        serverListPopulateCooldown = false;
        StartCoroutine(ServerListPopulateCooldownCor());
    }

    IEnumerator ServerListPopulateCooldownCor()
    {
        serverListPopulateCooldown = true;
        float coolDownTime = 0;
        while(coolDownTime < 3)
        {
            coolDownTime += Time.deltaTime;
            yield return null;
        }
        serverListPopulateCooldown = false;
    }

    void OnDisable()
    {
        // Stopping the coroutines and clearing the flag lets the next enable refresh at once
        // instead of waiting out a cooldown.
        StopAllCoroutines();
        cooldownPanel.SetActive(false);
        serverListPopulateCooldown = false;
    }


    /// <summary>
    /// Scratch fields reused for each room in the loop.
    /// </summary>
    ServerListElementUI serverListElementUI;
    Transform rowTransform;
    GameObject row;
    RoomInfo host;
}
