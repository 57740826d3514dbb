/*
 * Controls one bookmark page. Awake caches the BookmarkPageView on the same object, Init stores
 * the index and optional UiContext and shows only page 0, and Show forwards to the view when one
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Db;
using Lib.Ui;

namespace App.Ui
{
  public class BookmarkPageController : MonoBehaviour
  {
    public BookmarkPageView View { get; private set; }
    public int BookmarkIndex { get; private set; }
    
    protected UiContext context;

    protected virtual void Awake()
    {
      View = GetComponent<BookmarkPageView>();
    }
    
    public virtual void Init(int index, UiContext uiContext = null)
    {
      BookmarkIndex = index;
      context = uiContext;
      
      Show(index == 0);
    }
    
    public virtual void Show(bool state)
    {
      if (View != null)
      {
        View.Show(state);
      }
    }
  }
}
