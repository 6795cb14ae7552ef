/*
 * Star point that shows or hides its animated model and the _go_ozon object in answer to the
 * IStarPoint selection and visibility calls, with _go_ozon hidden at start.
 */
using UnityEngine;

public class NormalStarPoint : IStarPoint
{
    [SerializeField] private Animator _animator = default;

    [SerializeField] private GameObject _go_ozon = default;

    private void Start()
    {
        _go_ozon.SetActive(false);
    }

    private void Update()
    {
    }

    public override void Selected()
    {
        // Selection switches the animator on, and nothing here switches it off again.
        if (!_animator.enabled)
        {
            _animator.enabled = true;
        }
        _go_ozon.SetActive(true);
    }

    public override void NotSelected()
    {
        _go_ozon.SetActive(false);
    }

    public override void Show()
    {
        _animator.gameObject.SetActive(true);
        _go_ozon.SetActive(true);
    }

    public override void Hide()
    {
        _animator.gameObject.SetActive(false);
        _go_ozon.SetActive(false);
    }
}
