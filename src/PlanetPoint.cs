/*
 * A star point that shows its ring object only while it is selected. Show and Hide change nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlanetPoint : IStarPoint
{
    //惑星に行くためのリング
    [SerializeField] GameObject _go_ozon;
    //選択用オブジェクト。全部の惑星に当たり判定をつけても、ステージ一緒ならこれ入れちゃっていも良い。
    [SerializeField] GameObject _go_planet;

    private void Start()
    {
        // The ring starts hidden, and after that Selected and NotSelected switch it on and off.
        _go_ozon.SetActive(false);        
    }
    private void Update()
    {
        
    }

    //選ばれているとき
    public override void Selected()
    {
        //リングを表示
        _go_ozon.SetActive(true);
    }

    //選ばれていないとき
    public override void NotSelected()
    {
        //リングを非表示
        _go_ozon.SetActive(false);
    }
    public override void Show()
    {
        
    }

    public override void Hide()
    {
       
    }
}
