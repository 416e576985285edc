using UnityEngine;

// ассет с меткой "Anchor": загрузка всех таких ассетов держит их Addressables-группы в памяти
public class Anchor : ScriptableObject
{
}
