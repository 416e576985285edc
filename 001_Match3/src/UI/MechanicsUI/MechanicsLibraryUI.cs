/*
 * Adds to the match-3 help window a button list built from the valid technic entries. Choosing an
 * entry shows it through the base SetData and highlights the matching button, and Initialize shows
 * the first valid entry.
 */
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using static UI.Match3HelpUI.MechanicsLibrary;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;

namespace UI.MechanicsUI
{
    public class MechanicsLibraryUI : Match3HelpUI.Match3HelpUI
    {
        public ExpeditionsMechanicsButtonsView MechanicsButtonsView;

        [Button]
        public override WindowUIBase Initialize() 
        {
            base.Initialize();
            MechanicsButtonsView.Set(Data.GetValidList(), SetData);
            SetFirstTechnic();
            return this;
        }

        protected override void SetData(TechnicData data)
        {
            base.SetData(data);
            SetActive(data);
        }

        void SetActive(TechnicData data)
        {
            foreach (var VARIABLE in MechanicsButtonsView.Instances)
            {
                // A button is highlighted when its icon sprite is the same sprite as the entry's
                // icon, so entries that share a sprite highlight together.
                VARIABLE.Button.SetState(VARIABLE.Icon.sprite == data.Icon);
            }
        }


        [Button]
        void SetFirstTechnic()
        {
            if (Data.List.Any())
                SetData(Data.GetValidList()[0]);
        }
    }
}
