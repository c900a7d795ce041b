/*
 * Walks a character to nextPosition and finishes when it arrives. An instance without
 * SimpleCharacter is first swapped for replacementPrefab at the same position. Missing
 * dependencies or a missing SimpleControl end the trigger with a warning.
 */
using UnityEngine;
using System.Collections;

public class MoveCharacterToPosition : Trigger
{
    public SimpleCharacter replacementPrefab;
    public Transform nextPosition;
    public Transform currentCharacter;
    public override IEnumerator Fire()
    {

        // currentCharacter must be assigned, because its position is read before the dependency
        // check.
        var curPos = currentCharacter.position;

        if (currentCharacter.GetComponent<SimpleCharacter>() == null && replacementPrefab != null)
        {

            Destroy(currentCharacter.gameObject);
            currentCharacter = Generics.Duplicate(replacementPrefab, curPos).transform;
        }


        if (replacementPrefab == null || nextPosition == null || currentCharacter == null)
        {
            Debug.LogWarning(" A  MoveCharacterToPosition prefab is missing one of its dependencies  ");
            yield break;
        }

        var ctrl = currentCharacter.GetComponent<SimpleControl>();

        if (ctrl != null)
        {
            // Fire finishes only after the move does, so a caller waiting on it waits for arrival.
            yield return StartCoroutine(ctrl.YieldMoveToPosition(nextPosition.position));
        }
        else
        {
            Debug.LogWarning(" Somehow Kraus has lost his movement component. This would be due to an impressive series of unfortunate events. ");
            yield break;
        }
       



        yield break;
    }
}
