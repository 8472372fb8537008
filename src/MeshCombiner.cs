/*
 * Merges the meshes of the sources objects into one new mesh on sources[0] at Start, after
 * checking that the first two entries are set and differ and that every source has a MeshFilter.
 * Each mesh is placed with a matrix that takes it from its own local space, through world space,
 * into sources[0]'s local space. For example, with no rotation or scale, a second object one unit
 * to the right of the first ends up one unit right in the result. Submeshes merge into one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// ここに結合したい２つのオブジェクトを指定する。RUNするとsource[0]に結合される
    /// </summary>
    public GameObject[] sources = new GameObject[2];
    /// <summary>
    /// 結合対象のメッシュ
    /// </summary>
    private List<CombineInstance> combines = new List<CombineInstance>();
    #endregion

    #region Methods
    void Start()
    {
        // チェック
        if (sources[0] == null || sources[1] == null || sources[0] == sources[1])
        {
            Debug.LogError("no source or same sources");
            return;
        }
        // source[0]のworldToLocalMatrix ※
        Matrix4x4 baseMat = sources[0].transform.worldToLocalMatrix;

        for (int i = 0; i < sources.Length; i++)
        {
            // 情報を用意する
            MeshFilter mf = sources[i].GetComponent<MeshFilter>();
            if (mf == null)
            {
                Debug.LogError(sources[i] + "no meshfilter");
                return;
            }

            // Unity付属の　CombineInstance　構造体　にいれる
            CombineInstance ci = new CombineInstance()
            {
                mesh = mf.sharedMesh,
                // ワールド座標をsource[0]を中心としたローカル座標系に変換する行列　※　
                transform = baseMat * mf.transform.localToWorldMatrix,
            };
            combines.Add(ci);
        }

        // source[0].meshに結合する
        MeshFilter baseMf = sources[0].GetComponent<MeshFilter>();

        // 新しいメッシュを用意して
        baseMf.sharedMesh = null;
        baseMf.sharedMesh = new Mesh();

        // 破壊的編集
        baseMf.sharedMesh.CombineMeshes(combines.ToArray(), true, true);
    }
    #endregion
}
