/*
 * Sums up a Match3Level as one comma-separated text row. ParseLevel copies the number, moves and
 * colors, maps each task through ParseTask, and collects blocker names from the level's pattern
 * strings through ParseBlockers; ParsedLevel.ToString then writes the fields in a fixed column
 * order. Any task or pattern value that is not recognized marks the level as having unknown
 * elements, and for patterns the static unknown field records which one failed. ParseBlockers
 * writes the patterns back without newlines, so parsing changes the level passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using Newtonsoft.Json;
using UnityEngine;

public static class LevelParser
{
    [Serializable]
    public class ParsedLevels
    {
        public List<ParsedLevel> levels = new List<ParsedLevel>();
    }

    [Serializable]
    public class ParsedLevel
    {
        public int levelNum;

        public List<ParsedTask> tasks = new List<ParsedTask>();

        public int movesCount;

        public int colorCount;

        public List<string> blockersUsed = new List<string>();

        /// <summary>
        /// Set when a task or pattern value is not recognized; ToString then prints only the level
        /// number followed by dashes.
        /// </summary>
        public bool containsUnknownElements = false;

        /// <summary>
        /// Columns are: level, task 1 name and count, task 2 name and count or "-,-", moves,
        /// colors, then one "+" or "-" for each of 13 blockers from Honey to Owl, 20 columns in
        /// all. For example, level 5 with one Color task of 30, 25 moves, 4 colors and only Honey
        /// gives "5,Color,30,-,-,25,4,+,-,-,-,-,-,-,-,-,-,-,-,-".
        /// </summary>
        public override string ToString()
        {
            string res = "";

            res += levelNum;
            res += ",";

            if (containsUnknownElements)
                return res + "-,-,-,-,-,-,-,-,-,-,-,-,-,-,-,-,-,-,-";

            // A recognized level needs at least one task; an empty task list makes tasks[0] throw.
            res += tasks[0].taskName;
            res += ",";

            res += tasks[0].taskCount;
            res += ",";

            if (tasks.Count > 1)
            {
                res += tasks[1].taskName;
                res += ",";

                res += tasks[1].taskCount;
                res += ",";
            }
            else
            {
                res += "-,-,";
            }
            
            res += movesCount;
            res += ",";

            res += colorCount;
            res += ",";

            res += blockersUsed.Contains("Honey") ? "+" : "-";
            res += ",";
            
            res += blockersUsed.Contains("Chocolate") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Block") ? "+" : "-";
            res += ",";
            
            res += blockersUsed.Contains("Cookie") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Wall") ? "+" : "-";
            res += ",";
            
            res += blockersUsed.Contains("Gum") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Jar") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Flowerbed") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Liquorice") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Add_Moves") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Liquorice Static") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Blanket") ? "+" : "-";
            res += ",";

            res += blockersUsed.Contains("Owl") ? "+" : "-";

            return res;
        }
    }

    [Serializable]
    public class ParsedTask
    {
        public string taskName;
        /// <summary>
        /// Kept as a string because tasks that need all targets report "ALL" instead of a number.
        /// </summary>
        public string taskCount;
    }

    /// <summary>
    /// Shared static state, reset at the start of each ParseLevel, so it describes only the latest
    /// parse. ParseBlockers sets it to the pattern name and the leftover values when a pattern
    /// fails.
    /// </summary>
    public static string unknown;

    public static ParsedLevel ParseLevel(Match3Level level)
    {
        unknown = "";

        var res = new ParsedLevel();
        
        // The stored index plus one is reported, so index 0 prints as level 1.
        res.levelNum = level.index + 1;
        res.movesCount = level.turns;
        res.colorCount = level.colors;
        
        foreach (var task in level.tasks)
        {
            var parsedTask = ParseTask(task);
            // The first unknown task stops the parse: the result keeps the tasks before it,
            // blockers are never read, and unknown stays empty.
            if (parsedTask == null)
            {
                res.containsUnknownElements = true;
                return res;
            }

            res.tasks.Add(parsedTask);
        }

        res.blockersUsed = ParseBlockers(level);

        // A null list means a pattern held a value that is not recognized; unknown then says which
        // one.
        if (res.blockersUsed == null)
            res.containsUnknownElements = true;
        
        return res;
    }

    /// <summary>
    /// Any task type outside the seven listed returns null, which ParseLevel treats as unknown.
    /// Types that count every target report "ALL" and ignore Amount.
    /// </summary>
    private static ParsedTask ParseTask(LevelTaskDataJson data)
    {
        ParsedTask res = new ParsedTask();

        switch (data.type)
        {
            case "colorPieceRemoved":
                res.taskName = "Color";
                res.taskCount = data.Amount.ToString();
                break;
            case "arrowGathered":
                res.taskName = "IceCream";
                res.taskCount = data.Amount.ToString();
                break;
            case "jamCreated":
                res.taskName = "Jam";
                res.taskCount = "ALL";
                break;
            case "underTileReleased":
                res.taskName = "Bears";
                res.taskCount = "ALL";
                break;
            case "ingredientLowered":
                res.taskName = "Pinguins";
                res.taskCount = data.Amount.ToString();
                break;
            case "ingredientsReleased":
                res.taskName = "Bees";
                res.taskCount = "ALL";
                break;
            case "fireflyReleased":
                res.taskName = "Firefly";
                res.taskCount = data.Amount.ToString();
                break;
            default:
                res = null;
                break;
        }

        return res;
    }

    /// <summary>
    /// Each pattern is split on commas. Recognized codes add one name and are removed, and any
    /// leftover value outside the allowed ones fails the level. For example, specials "11,0,2" adds
    /// Honey then Block and leaves only "0", so it passes; "11,7" leaves "7", sets unknown to
    /// "specials 7" and returns null.
    /// </summary>
    private static List<string> ParseBlockers(Match3Level level)
    {
        var blockersUsed = new List<string>();

        //если есть спецблок
        if (!String.IsNullOrEmpty(level.specialsPattern))
        {
            // Newlines are removed before splitting so the split values carry no line breaks; the
            // cleaned text is also stored back into the level.
            level.specialsPattern = level.specialsPattern.Replace("\n", "");

            var specials = level.specialsPattern.Split(',').ToList();

            //мед
            if (specials.Contains("11") || specials.Contains("12") || specials.Contains("13")
                || specials.Contains("14") || specials.Contains("15") || specials.Contains("16"))
            {
                blockersUsed.Add("Honey");
                specials.RemoveAll(s => s == "11" || s == "12" || s == "13" || s == "14" || s == "15" || s == "16");
            }

            //блок
            if (specials.Contains("2") || specials.Contains("4"))
            {
                blockersUsed.Add("Block");
                specials.RemoveAll(s => s == "2" || s == "4");
            }

            //жвачка
            if (specials.Contains("20") || specials.Contains("21") || specials.Contains("22") || specials.Contains("23"))
            {
                blockersUsed.Add("Gum");
                specials.RemoveAll(s => s == "20" || s == "21" || s == "22" || s == "23");
            }
            
            //если остались другие спецблоки, уровень не распознан
            if (specials.Any(s => !string.IsNullOrEmpty(s) && s != "0"))
            {
                unknown = "specials " + string.Join("::", specials);
                return null;
            }
            
        }

        //если есть цветовой паттерн
        if (!String.IsNullOrEmpty(level.colorPattern))
        {
            level.colorPattern = level.colorPattern.Replace("\n", "");

            var colors = level.colorPattern.Split(',').ToList();
            //шоколад
            if (colors.Contains("20") || colors.Contains("21") || colors.Contains("22")
                || colors.Contains("23") || colors.Contains("24"))
            {
                blockersUsed.Add("Chocolate");
                colors.RemoveAll(s => s == "20" || s == "21" || s == "22" || s == "23" || s == "24");
            }

            //печенье
            if (colors.Contains("8") || colors.Contains("31") || colors.Contains("32") || colors.Contains("33"))
            {
                blockersUsed.Add("Cookie");
                colors.RemoveAll(s => s == "8" || s == "31" || s == "32" || s == "33");

            }

            //конфетные палочки
            if (colors.Contains("13") || colors.Contains("34") || colors.Contains("35") || colors.Contains("36"))
            {
                blockersUsed.Add("Liquorice");
                colors.RemoveAll(s => s == "13" || s == "34" || s == "35" || s == "36");
            }

            //плюс мувы
            if (colors.Contains("40") || colors.Contains("41") || colors.Contains("42") || colors.Contains("43")
                || colors.Contains("44"))
            {
                blockersUsed.Add("Add_Moves");
                colors.RemoveAll(s => s == "40" || s == "41" || s == "42" || s == "43" || s == "44");
            }
            
            //конфетные статические палочки
            if (colors.Contains("45") || colors.Contains("46") || colors.Contains("47") || colors.Contains("48"))
            {
                colors.RemoveAll(s => s == "45" || s == "46" || s == "47" || s == "48");
                blockersUsed.Add("Liquorice Static");
            }

            //если остались другие элементы, уровень не распознан
            if (colors.Any(s =>
                !string.IsNullOrEmpty(s) && s != "-1" && s != "0" && s != "1" && s != "2" && s != "3" &&
                s != "4" && s != "5" && s != "6" && s != "9" && s != "30" && s != "11"))
            {
                unknown = "colors " + string.Join("::", colors);
                return null;
            }
        }

        //если есть тайлы
        if (!String.IsNullOrEmpty(level.tilesPattern))
        {
            level.tilesPattern = level.tilesPattern.Replace("\n", "");

            var tiles = level.tilesPattern.Split(',').ToList();
            //если есть тайл
            if (tiles.Contains("1") || tiles.Contains("2"))
            {
                tiles.RemoveAll(s => s == "1" || s == "2");
                // "Tile" goes into blockersUsed, but ToString has no column for it, so it does not
                // show in the row.
                blockersUsed.Add("Tile");
            }

            //если остались другие тайлы, уровень не распознан
            if (tiles.Any(s => !string.IsNullOrEmpty(s) && s != "0" && s != "7"))
            {
                unknown = "tiles " + string.Join("::", tiles);
                return null;
            }
            
        }

        //если есть стены
        if (!String.IsNullOrEmpty(level.wallsPattern) && level.wallsPattern.Contains("|"))
        {
            blockersUsed.Add("Wall");
        }

        //если есть jar
        if (
            (!String.IsNullOrEmpty(level.jarPattern) && !CommonUtils.ContainsOnly(level.jarPattern, new List<char>{',', '0', '\n'})) ||
            (!String.IsNullOrEmpty(level.jarSet) && !CommonUtils.ContainsOnly(level.jarSet,new List<char>{'|', 'N'}))
        )
        {
            blockersUsed.Add("Jar");
        }

        //если есть грядка
        if (!String.IsNullOrEmpty(level.flowerbedPattern) && level.flowerbedPattern.Contains("|"))
        {
            blockersUsed.Add("Flowerbed");
        }

        //если есть плед
        if (!String.IsNullOrEmpty(level.blanketsPattern))
        {
            blockersUsed.Add("Blanket");
        }

        //если есть сова
        if (!String.IsNullOrEmpty(level.modifiersPattern) && level.modifiersPattern.Contains("11"))
        {
            blockersUsed.Add("Owl");
        }

        // The order of names does not matter to ToString, which checks each one with Contains.
        return blockersUsed;
    }
}
