/*
 * Edits a level's numeric and boolean parameters through input fields, toggles and min/max limit
 * widgets, and switches between three tab pages. Init subscribes every handler once, and
 * InitWithLevel then stores the level and copies its values into the controls. After that, each
 * edit is written straight into the stored level. Text fields parse when editing ends and fall
 * back to the stored value if parsing fails, toggles copy their bool, and limit widgets report
 * ints. Init must run, and InitWithLevel must supply a level, before any control is used, because
 * every handler reads or writes level.
 */
using UnityEngine;

public class LDLevelParametersPanel : LDBasePanel
{
    [SerializeField] private TMPro.TMP_InputField movesCount;
    [SerializeField] private TMPro.TMP_InputField colorsCount;
    [SerializeField] private TMPro.TMP_InputField accumulationPoints;
    [SerializeField] private TMPro.TMP_InputField comboAccumulationPoints;
    [SerializeField] private UnityEngine.UI.Toggle blockingHolesToggle;
    [SerializeField] private UnityEngine.UI.Toggle specialsShuffableToggle;
    [SerializeField] private UnityEngine.UI.Toggle iceCreamGenerationToggle;
    [SerializeField] private UnityEngine.UI.Toggle createWithEmptyToggle;

    [SerializeField] private LDLevelParameterLimit cookiesLimit;
    [SerializeField] private LDLevelParameterLimit gumsLimit;
    [SerializeField] private LDLevelParameterLimit liquoriceLimit;
    [SerializeField] private LDLevelParameterLimit birdLimit;
    [SerializeField] private LDLevelParameterLimit iceCreamLimit;

    [SerializeField] private TMPro.TMP_InputField generatorChance;
    [SerializeField] private TMPro.TMP_InputField generatorIngridientChance;
    [SerializeField] private TMPro.TMP_InputField generatorIngridientDeepSensor;

    [SerializeField] private TMPro.TMP_InputField randomSeed;

    [SerializeField] private UnityEngine.UI.Toggle Toggle_General;
    [SerializeField] private UnityEngine.UI.Toggle Toggle_Limits;
    [SerializeField] private UnityEngine.UI.Toggle Toggle_Stuff;
    [SerializeField] private GameObject Tab_General;
    [SerializeField] private GameObject Tab_Limits;
    [SerializeField] private GameObject Tab_Stuff;

    /// <summary>
    /// Set only by InitWithLevel. Every input handler below reads or writes this object.
    /// </summary>
    private Match3LevelParameters level;
    
    #region Init

    public override void Init(LDMain main)
    {
        base.Init(main);

        // Listeners are added and never removed, so a second Init call would register each handler
        // again and make it run twice per edit.
        movesCount.onEndEdit.AddListener(MovesCountChanged);
        colorsCount.onEndEdit.AddListener(ColorsCountChanged);
        accumulationPoints.onEndEdit.AddListener(AccumulationPointsChanged);
        comboAccumulationPoints.onEndEdit.AddListener(ComboAccumulationPointshanged);
        blockingHolesToggle.onValueChanged.AddListener(SetBlockingHoles);
        specialsShuffableToggle.onValueChanged.AddListener(SetSpecialsShuffable);
        iceCreamGenerationToggle.onValueChanged.AddListener(SetIceCreamGenerationLimitedByTask);
        createWithEmptyToggle.onValueChanged.AddListener(SetCreateWithEmpty);

        // LDLevelParameterLimit.Init takes the max callback first and the min callback second,
        // which is the reverse of the min, max order used by InitParams.
        cookiesLimit.Init(CookiesMaxChanged, CookiesMinChanged);
        gumsLimit.Init(GumsMaxChanged, GumsMinChanged);
        liquoriceLimit.Init(LiqouriceMaxChanged, LiqouriceMinChanged);
        birdLimit.Init(BirdMaxChanged, BirdMinChanged);
        iceCreamLimit.Init(IceCreamMaxChanged, IceCreamMinChanged);

        generatorChance.onEndEdit.AddListener(GeneratorChanceChanged);
        generatorIngridientChance.onEndEdit.AddListener(GeneratorIngridientChanceChanged);
        generatorIngridientDeepSensor.onEndEdit.AddListener(GeneratorIngridientDeepSensorChanged);

        randomSeed.onEndEdit.AddListener(RandomSeedChanged);
        Toggle_General.onValueChanged.AddListener(OnToggleGeneralChanged);
        Toggle_Limits.onValueChanged.AddListener(OnToggleLimitsChanged);
        Toggle_Stuff.onValueChanged.AddListener(OnToggleStuffChanged);
    }

    // Инит панели с уровнем
    public void InitWithLevel(Match3LevelParameters level)
    {
        // Stored before the controls are filled because assigning isOn raises onValueChanged when
        // the value actually changes, and those toggle handlers write back into level.
        this.level = level;

        movesCount.text = level.turns.ToString();
        colorsCount.text = level.colors.ToString();
        accumulationPoints.text = level.bonusAccumulation.ToString();
        comboAccumulationPoints.text = level.bonusComboAccumulation.ToString();
        blockingHolesToggle.isOn = level.blockingHoles;
        specialsShuffableToggle.isOn = level.specialShuffable;
        iceCreamGenerationToggle.isOn = level.iceCreamGenerationLimitedByTask;
        createWithEmptyToggle.isOn = level.createWithEmpty;

        cookiesLimit.InitParams(level.cookieMin, level.cookieMax);
        gumsLimit.InitParams(level.gumMin, level.gumMax);
        liquoriceLimit.InitParams(level.licoriceMin, level.licoriceMax);
        birdLimit.InitParams(level.owlMin, level.owlMax);
        iceCreamLimit.InitParams(level.iceCreamMin, level.iceCreamMax);

        generatorChance.text = level.jarProbability.ToString();
        generatorIngridientChance.text = level.jarIngredientProbability.ToString();
        generatorIngridientDeepSensor.text = level.jarIngredientDeepSensor.ToString();

        randomSeed.text = level.randomSeed.ToString();
        // Forces the General tab on. If it was off, this raises OnToggleGeneralChanged and
        // activates Tab_General. If it was already on, no event fires and the tab is left as it
        // is.
        Toggle_General.isOn = true;
    }
    #endregion

    #region Populate
    /// <summary>
    /// Accepts any int, including zero and negatives. Text that fails int.TryParse is replaced by
    /// the stored turns value and leaves the level unchanged. Examples are empty input, "12a", or
    /// "99999999999", which is beyond int range. So a stored 20 shows "20" again.
    /// </summary>
    public void MovesCountChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.turns = val;
            return;
        }
        movesCount.text = level.turns.ToString();
    }
    
    /// <summary>
    /// Same parse-or-restore rule as MovesCountChanged, applied to the colors count.
    /// </summary>
    public void ColorsCountChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.colors = val;
            return;
        }
        colorsCount.text = level.colors.ToString();
    }

    public void AccumulationPointsChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.bonusAccumulation = val;
            return;
        }
        accumulationPoints.text = level.bonusAccumulation.ToString();
    }

    /// <summary>
    /// Same parse-or-restore rule, writing bonusComboAccumulation.
    /// </summary>
    public void ComboAccumulationPointshanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.bonusComboAccumulation = val;
            return;
        }
        comboAccumulationPoints.text = level.bonusComboAccumulation.ToString();
    }

    /// <summary>
    /// Toggle handlers copy the bool without validation, and they also run when InitWithLevel
    /// assigns isOn with a changed value.
    /// </summary>
    public void SetBlockingHoles(bool enabled)
    {
        level.blockingHoles = enabled;
    }

    public void SetSpecialsShuffable(bool enabled)
    {
        level.specialShuffable = enabled;
    }

    public void SetIceCreamGenerationLimitedByTask(bool enabled)
    {
        level.iceCreamGenerationLimitedByTask = enabled;
    }

    public void SetCreateWithEmpty(bool enabled)
    {
        level.createWithEmpty = enabled;
    }


    /// <summary>
    /// Limit callbacks store the count exactly as received. Nothing here keeps a min at or below
    /// its max.
    /// </summary>
    public void CookiesMinChanged(int count)
    {
        level.cookieMin = count;
    }
    
    public void CookiesMaxChanged(int count)
    {
        level.cookieMax = count;
    }

    public void GumsMinChanged(int count)
    {
        level.gumMin = count;
    }

    public void GumsMaxChanged(int count)
    {
        level.gumMax = count;
    }

    public void LiqouriceMinChanged(int count)
    {
        level.licoriceMin = count;
    }

    public void LiqouriceMaxChanged(int count)
    {
        level.licoriceMax = count;
    }

    /// <summary>
    /// The bird limit widget writes the owl fields of the level.
    /// </summary>
    public void BirdMinChanged(int count)
    {
        level.owlMin = count;
    }

    public void BirdMaxChanged(int count)
    {
        level.owlMax = count;
    }

    public void IceCreamMinChanged(int count)
    {
        level.iceCreamMin = count;
    }

    public void IceCreamMaxChanged(int count)
    {
        level.iceCreamMax = count;
    }

    /// <summary>
    /// The generator fields write the jar values, using the same parse-or-restore rule as the move
    /// count.
    /// </summary>
    public void GeneratorChanceChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.jarProbability = val;
            return;
        }
        generatorChance.text = level.jarProbability.ToString();
    }

    public void GeneratorIngridientChanceChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.jarIngredientProbability = val;
            return;
        }
        generatorIngridientChance.text = level.jarIngredientProbability.ToString();
    }

    public void GeneratorIngridientDeepSensorChanged(string count)
    {
        int val;
        if (int.TryParse(count, out val))
        {
            level.jarIngredientDeepSensor = val;
            return;
        }
        generatorIngridientDeepSensor.text = level.jarIngredientDeepSensor.ToString();
    }

    /// <summary>
    /// Parsed as uint, so seeds from 0 to 4294967295 are accepted. An entry such as "-1" or empty
    /// text fails, and the field shows the stored seed again.
    /// </summary>
    public void RandomSeedChanged(string count)
    {
        uint val;
        if (uint.TryParse(count, out val))
        {
            level.randomSeed = val;
            return;
        }
        randomSeed.text = level.randomSeed.ToString();
    }

    #endregion

    /// <summary>
    /// Each tab toggle shows its own page while on and hides it while off. Nothing in this class
    /// turns the other pages off.
    /// </summary>
    private void OnToggleGeneralChanged(bool isOn)
    {
        Tab_General.SetActive(isOn);
    }

    private void OnToggleLimitsChanged(bool isOn)
    {
        Tab_Limits.SetActive(isOn);
    }

    private void OnToggleStuffChanged(bool isOn)
    {
        Tab_Stuff.SetActive(isOn);
    }

}
