/*
 * Maps each editor command type to a new command object bound to the given level manipulator. Most
 * types pass the caller's param through, and the concrete command casts it, so the param must
 * match what that command unboxes. PlaceBee, PlaceIngridient and PlaceJam ignore the param and
 * supply fixed values, and several types take no param at all. A type with no case logs an error
 * and returns null, so callers must handle a null command.
 */
using UnityEngine;

public static class LDCommandsFactory
{
    public static LDCommand CreateCommand(LDCommandType commandType, LDLevelManipulator levelManipulator, object param = null)
    {
        switch (commandType)
        {
            case LDCommandType.PlaceBee:
                // Bees reuse the ingredient command with the fixed type 3, so they go through the
                // same SetIngridient path as PlaceIngridient with type 1.
                return new LDCommandPlaceIngridient(commandType, levelManipulator, 3);
            case LDCommandType.PlaceGumJar:
                return new LDCommandPlaceGumJar(commandType, levelManipulator);
            case LDCommandType.PlaceIngridient:
                return new LDCommandPlaceIngridient(commandType, levelManipulator, 1);
            case LDCommandType.PlaceIngridientOut:
                return new LDCommandPlaceIngridientOut(commandType, levelManipulator);
            case LDCommandType.PlaceJam:
                // PlaceJam is a tile command with the fixed type 7, the same as PlaceTile called
                // with param 7.
                return new LDCommandPlaceTile(commandType, levelManipulator, 7);
            case LDCommandType.PlaceTile:
                // Here the param must be a boxed int; PlaceUndertile below needs a boxed Vector2
                // instead.
                return new LDCommandPlaceTile(commandType, levelManipulator, param);
            case LDCommandType.PlaceUndertile:
                return new LDCommandPlaceUndertile(commandType, levelManipulator, param);
            case LDCommandType.AddCell:
                return new LDCommandAddCell(commandType, levelManipulator);
            case LDCommandType.ClearCell:
                return new LDCommandClearCell(commandType, levelManipulator);
            case LDCommandType.PlacePiece:
                return new LDCommandPlacePiece(commandType, levelManipulator, param);
            case LDCommandType.AddModifyer:
                return new LDCommandPlaceModifyer(commandType, levelManipulator, param);
            case LDCommandType.AddSpecial:
                return new LDCommandPlaceSpecial(commandType, levelManipulator, param);
            case LDCommandType.PlaceWall:
                return new LDCommandPlaceWall(commandType, levelManipulator, param);
            case LDCommandType.ModifyJar:
                return new LDCommandModifyJar(commandType, levelManipulator, param);
            case LDCommandType.PlaceBlanket:
                return new LDCommandPlaceBlanket(commandType, levelManipulator, param);
            case LDCommandType.PlaceGenerator:
                return new LDCommandPlaceGenerator(commandType, levelManipulator);
            case LDCommandType.PlaceFlowerbed:
                return new LDCommandPlaceFlowerbed(commandType, levelManipulator, param);
            case LDCommandType.AddBirdTarget:
                return new LDCommandPlaceBirdTarget(commandType, levelManipulator);
            case LDCommandType.PlaceTeleport:
                return new LDCommandPlaceTeleport(commandType, levelManipulator);
            case LDCommandType.PlaceDonutBox:
                return new LDCommandPlaceDonutBox(commandType, levelManipulator);
            default:
                // Any enum value without a case above lands here, including values added to
                // LDCommandType later.
                Debug.LogError("Unexpected coomand type : " + commandType);
                return null;
        }
    }
}
