/*
 * Generic base for game states. Enter, Update and Exit each call the protected hook first and then
 * the matching public callback if one is set. Subclasses override the hooks, and outside code can
 * attach extra handlers. gridManager is a shortcut to GridManager.Instance().
 */
using System;
namespace ClientCore
{
    public class State<T>
    {
        public T Target;

        public Action<T> onEnter;
        public Action<T> onExit;
        public Action<T> onUpdate;

        protected virtual void OnEnter(T entityType)
        {
          
        }

        protected virtual void OnUpdate(T entityType)
        {

        }

        protected virtual void OnExit(T entityType)
        {

        }

        protected GridManager gridManager
        {
            get
            {
                return GridManager.Instance();
            }
        }

        public void Enter(T entityType)
        {
            OnEnter(entityType);

            if (onEnter != null)
            {
                onEnter(entityType);
            }
        }

        public void Exit(T entityType)
        {
            OnExit(entityType);

            if (onExit != null)
            {
                onExit(entityType);
            }
        }

        public void Update(T entityType)
        {
            OnUpdate(entityType);

            if (onUpdate != null)
            {
                onUpdate(entityType);
            }
        }
    }
}
