using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 결과창 플레이어가 선택된 캐릭터 모습으로 스폰
/// </summary>
public class SelectedCharacterSpawn : MonoBehaviour
{
    [SerializeField]
    private Transform characterSpawnPos;
    [SerializeField]
    private Text nameLbl;
    private Transform spawnedCharacter;

    [SerializeField]
    private string setBoolName = "Victory";

    //스폰하면서 spawnedCharacter구해놓고 스폰된 캐릭터에 victory true 설정
    private void OnEnable()
    {
        //기존에 스폰된 캐릭터 있으면 제거
        if (spawnedCharacter)
        {
            Destroy(spawnedCharacter.gameObject);
        }
        //스폰 
        spawnedCharacter = Instantiate(PlayerManager.SelectedCharacterInfo.prefab);
        // Local position, scale and rotation are reset after parenting so the prefab sits exactly
        // at the spawn point.
        spawnedCharacter.SetParent(characterSpawnPos);
        spawnedCharacter.localPosition = Vector3.zero;
        spawnedCharacter.localScale = Vector3.one;
        spawnedCharacter.localRotation = Quaternion.identity;

        CharacterRenders cr = spawnedCharacter.GetComponent<CharacterRenders>();
        // Every animator on the character gets the same bool, so all rendered parts play the
        // victory pose together.
        foreach (Animator animator in cr.animators)
        {
            animator.SetBool(setBoolName, true);
        }
        //이름 설정
        if (nameLbl)
        {
            nameLbl.text = LocalizationAssistant.main[PlayerManager.SelectedCharacterInfo.localization_Name];
        }

    }

    //오프 디세이블되면 스폰캐릭터 제거
    private void OnDisable()
    {
        // The spawned character is destroyed whenever this object is hidden.
        if (spawnedCharacter)
        {
            Destroy(spawnedCharacter.gameObject);
        }
    }


}
