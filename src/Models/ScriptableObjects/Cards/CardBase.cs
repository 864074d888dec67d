/*
 * Abstract ScriptableObject base for cards. It holds the artwork, the default unlock flag, the
 * blueprint, the display name and an editor-only card reference and name. Each subclass supplies
 * Execute.
 */
using UnityEngine;

namespace Grad.Models.ScriptableObjects.Cards
{
     public abstract class CardBase : ScriptableObject
     {
          [field: SerializeField] public Sprite Illustration { get; private set; }
          [field: SerializeField] public bool IsUnlockedByDefault { get; private set; }
          /// <summary>
          /// MoveCard declares its own Blueprint property, which hides this one when accessed
          /// through a MoveCard reference.
          /// </summary>
          [field: SerializeField] public Blueprint Blueprint { get; set; }

          [SerializeField] private string _name;
          public string Name => _name;

          [Space] [SerializeField] private CardBase _editorCardBase;

          [HideInInspector] [SerializeField] private string _editorName;

          public string EditorName
          {
               get => _editorName;
               set => _editorName = value;
          }

          public CardBase EditorCardBase
          {
               get => _editorCardBase;
               set => _editorCardBase = value;
          }

          public abstract void Execute();
     }
}
