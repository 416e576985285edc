/*
 * Owns the editor's eight panels and hands main to each of them in Init. The remaining methods
 * forward to the goals, parameters, level operations or command modifier panel. Init must run
 * first, since InitParamsPanelWithLevel and InitLevelOperationsPanelWithLevel read main.
 */
using System.Collections.Generic;
using UnityEngine;

public class LDPanels : MonoBehaviour
{
    private LDMain main;

    [SerializeField] private LDLevelOperationsPanel levelOperationPanel;
    [SerializeField] private LDFieldOperationsPanel fieldOperationPanel;
    [SerializeField] private LDMovingPiecesPanel movingPiecesPanel;
    [SerializeField] private LDStaticPiecesPanel staticPiecesPanel;
    [SerializeField] private LDCommandModifyersPanel commandModifyersPanel;
    [SerializeField] private LDGoalsPanel goalsPanel;
    [SerializeField] private LDLevelParametersPanel parametersPanel;
    [SerializeField] private LDStartBoostersPanel startBoostersPanel;
    
    public void Init(LDMain main)
    {
        this.main = main;

        // Panels are initialised in field order, and the panels shown register UI listeners in
        // their Init, so repeating this call registers those listeners again.
        levelOperationPanel.Init(main);
        fieldOperationPanel.Init(main);
        movingPiecesPanel.Init(main);
        staticPiecesPanel.Init(main);
        commandModifyersPanel.Init(main);
        goalsPanel.Init(main);
        parametersPanel.Init(main);
        startBoostersPanel.Init(main);
    }

    #region API
    public void InitTasksPanelWithTasks(List<LevelTaskDataJson> levelTasks)
    {
        goalsPanel.InitWithTasks(levelTasks);
    }

    public void ReinitTasks()
    {
        goalsPanel.ReinitTasks();
    }

    public void InitParamsPanelWithLevel()
    {
        // Passes main.levelParameters, which the parameters panel stores and then updates from its
        // handlers.
        parametersPanel.InitWithLevel(main.levelParameters);
    }

    public void InitLevelOperationsPanelWithLevel()
    {
        levelOperationPanel.InitWithLevel(main.Level);
    }
    
    /// <summary>
    /// param is passed through unchanged. The panels shown here always pass null.
    /// </summary>
    public void OpenModifyerPanel(LDModifyerPanelType type, object param)
    {
        commandModifyersPanel.OpenPanel(type, param);
    }

    public void CloseModifyerPanels()
    {
        commandModifyersPanel.CloseAll();
    }
    #endregion
}
