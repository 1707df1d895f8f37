/*
 * Each page is a list of panel names. ChangePage hides every unfrozen panel that belongs to some
 * other page, shows the target page's unfrozen panels, then raises onShowPage. ShowPage pushes the
 * page it leaves onto a history stack that ShowPreviousPage pops, and neither runs while
 * ProtectChangePage is set. The start page appears at once in Start and goes into no history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages of CPanels. A page shows its panels and hides the panels of the other pages (frozen
/// panels keep their state). Panels that belong to no page are left to SetPanelVisible.
/// </summary>
public class UIAssistant : MonoBehaviour
{
    public static UIAssistant main;
    public static Action<string> onShowPage = (p) => { };
    public static bool ProtectChangePage = false;

    [Serializable]
    public class Page
    {
        public string name;
        public List<string> panels = new List<string>();
    }

    public List<CPanel> panels = new List<CPanel>();
    public List<Page> pages = new List<Page>();
    [SerializeField]
    private string startPage;

    private string currentPage = string.Empty;
    private List<string> history = new List<string>();

    private void Awake()
    {
        main = this;
        // A new scene starts with no page change held and no panel animating.
        ProtectChangePage = false;
        CPanel.uiAnimation = 0;
        // This runs only when the inspector list is empty, and it includes inactive children, so
        // hidden panels are found too.
        if (panels.Count == 0)
            panels.AddRange(GetComponentsInChildren<CPanel>(true));
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(startPage))
            ChangePage(startPage, true, false);
    }

    public void ShowPage(string pageName)
    {
        if (ProtectChangePage)
            return;
        ChangePage(pageName, false, true);
    }

    public void ShowPreviousPage()
    {
        if (ProtectChangePage || history.Count == 0)
            return;
        string p = history[history.Count - 1];
        history.RemoveAt(history.Count - 1);
        // remember is false here; otherwise going back would push the page just left, and two
        // calls would bounce between the same pair of pages.
        ChangePage(p, false, false);
    }

    public string GetCurrentPage()
    {
        return currentPage;
    }

    private void ChangePage(string pageName, bool immediate, bool remember)
    {
        // Names must match exactly, and an unknown page only logs, leaving the panels and the
        // history unchanged.
        Page page = pages.Find(x => x.name == pageName);
        if (page == null)
        {
            Debug.LogWarning("UIAssistant: no page named " + pageName);
            return;
        }

        // Hide first, then show, so the new page's panels are the last ones turned on.
        for (int i = 0; i < panels.Count; i++)
        {
            CPanel p = panels[i];
            // The IsPagePanel test keeps panels that belong to no page as they are.
            if (!p.freez && !page.panels.Contains(p.name) && IsPagePanel(p.name))
                p.SetVisible(false, immediate);
        }
        for (int i = 0; i < panels.Count; i++)
        {
            CPanel p = panels[i];
            if (!p.freez && page.panels.Contains(p.name))
                p.SetVisible(true, immediate);
        }

        // Showing the current page again still refreshes its panels and raises onShowPage, but
        // adds nothing to the history.
        if (currentPage != pageName)
        {
            if (remember && !string.IsNullOrEmpty(currentPage))
                history.Add(currentPage);
            currentPage = pageName;
        }
        onShowPage(pageName);
    }

    private bool IsPagePanel(string panelName)
    {
        return pages.Exists(x => x.panels.Contains(panelName));
    }

    public void SetPanelVisible(string panelName, bool visible, bool immediate = false)
    {
        CPanel p = GetPanel(panelName);
        if (p)
            p.SetVisible(visible, immediate);
    }

    public void FreezPanel(string panelName, bool freez)
    {
        CPanel p = GetPanel(panelName);
        if (p)
            p.freez = freez;
    }

    private CPanel GetPanel(string panelName)
    {
        // Destroyed entries are skipped, and the first panel with that name is used.
        CPanel p = panels.Find(x => x && x.name == panelName);
        if (!p)
            Debug.LogWarning("UIAssistant: no panel named " + panelName);
        return p;
    }
}
