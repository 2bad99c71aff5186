using System;
using UnityEngine;

/// <summary>
/// Classe que provê meios de criar chamadas assíncronas em métodos não assíncronos.
/// Muito útil para criar chamadas webservices não assíncronas em plataformas que não suportam serviços assíncronos.
/// </summary>
public class GameTask
{	
    /// <summary>
    /// Moves Idle -&gt; Running -&gt; Finished, and Invoke sets it to Finished on both success and
    /// failure; it is never reset to Idle, so State alone cannot show whether the task failed.
    /// </summary>
    private StateHandler state;
    private System.Action successEvent;
    private Action<Exception> failedEvent;
    private Action<object[]> task;
    private object[] parameters;
	
    public enum StateHandler { Idle, Running, Finished }
	
    bool debug;
    string TAG;
	
    /// <summary>
    /// Construtor simples que recebe a referencia de um método com assinatura do tipo <author>void myFunction ( object[] paramters)</author>
    /// </summary>
    /// <param name="task">Método que deverá ser executado no processo assíncrono.</param>
    /// <param name="parameters">Parametros para execução do método no processo asíncrono.</param>
    private GameTask(Action<object[]> task, System.Action successEvent, Action<Exception> failedEvent, object[] parameters)
    {
        this.task = task;
        this.successEvent = successEvent;
        this.failedEvent = failedEvent;
        this.parameters = parameters;
        
        state = StateHandler.Idle;
        debug = false;
        TAG = "[GameTask]";
    }

    /// <summary>
    /// Representa o estado da tarefa criada.
    /// <example>
    /// Se GameTask.State == GameTask.StateHandler.Idle tarefa inativa.
    /// Se GameTask.State == GameTask.StateHandler.Running tarefa em execução.
    /// Se GameTask.State == GameTask.StateHandler.Finished tarefa finalizada.
    /// </example>
    /// </summary>
    public StateHandler State
    {
        get
        {
            return state;
        }
    }
	
    /// <summary>
    /// Seta se a classe deverá ativar ou não o debug através de logs do UnityEngine.
    /// Útil para verificar se a tarefa que deverá ser execuda de processo assíncronos está sendo realmente executada.
    /// </summary>
    public bool Debugging
    {
        set 
        {
            debug = value;
        }
    }
	
    /// <summary>
    /// Cria uma nova instância de um processo assíncrono de uma função.
    /// Parâmetros podem ser usados caso a função do processo assíncrono exija.
    /// <example>Variável que vai ser utilizada no processo.</example>
    /// <code>
    /// int a = 1; // Variável declarada como parâmetro.
    /// GameTask.getInstance(myfunction, a).Invoke();
    /// <code>
    /// </summary>
    /// <param name="task">Método que deverá ser executado no processo assíncrono.</param>
    /// <param name="parameters">Vetor de objetos que representa qlq variável incluindo nula.</param>
    public static GameTask getInstance(Action<object[]> task, object[] parameters)
    {
        return getInstance(task, null, null, parameters);
    }
	
    /// <summary>
    /// Cria uma nova instância de um processo assíncrono de uma função.
    /// Parâmetros podem ser usados caso a função do processo assíncrono exija.
    /// <example>Variável que vai ser utilizada no processo.</example>
    /// <code>
    /// int a = 1; // Variável declarada como parâmetro.
    /// GameTask.getInstance(myfunction, a).Invoke();
    /// <code>
    /// </summary>
    /// <param name="task">Método que deverá ser executado no processo assíncrono.</param>
    /// <param name="parameters">Vetor de objetos que representa qlq variável incluindo nula.</param>
    public static GameTask getInstance(Action<object[]> task, System.Action successEvent, Action<Exception> failedEvent, object[] parameters)
    {
        return new GameTask(task, successEvent, failedEvent, parameters);
    }
    
    /// <summary>
    /// Runs the task synchronously on the caller's thread. A null task returns at once and leaves
    /// the state at Idle with no callbacks fired. Without a failure callback, an exception thrown by
    /// the task goes on to the caller.
    /// </summary>
    public void Invoke()
    {
        if (task == null)
        {
            return;
        }
		
        if(debug)
            Debug.Log(TAG + " Function > " + ToString() + " : Invoking task.");
        
        // Set before the call so that code running inside the task sees Running.
        state = StateHandler.Running;
        DateTime start = DateTime.Now;
		
        try
        {
            task.Invoke(parameters);
        }
        catch (Exception e)
        {
            if (debug)
                Debug.Log(TAG + " Function > " + ToString() + " : Invoke failed. Finished task in " + (DateTime.Now - start).TotalSeconds			+ " seconds.");
            
            // Finished is set before the callback, so the callback already sees the final state.
            state = StateHandler.Finished;
            
            if (failedEvent != null)
            {
                failedEvent.Invoke(e);
            }
            else
            {
                throw;
            }
			
            return;
        }

        if (debug)
            Debug.Log(TAG + " Function > " + ToString() + " : Invoke successful. Finished task in " + (DateTime.Now - start).TotalSeconds			+ " seconds.");
        
        // successEvent runs outside the try, so an exception thrown by it propagates to the caller
        // of Invoke.
        state = StateHandler.Finished;
		
        if (successEvent != null)
        {
            successEvent.Invoke();
        }
    }
    
    public override string ToString()
    {        
        // Dereferences task with no null check, so this throws when the task is null.
        return task.Method.Name + "( " + printParams() + ");";
    }
    
    /// <summary>
    /// Lists only the runtime type names of the parameters, each followed by a space. For example,
    /// { 1, null } gives "System.Int32 null ".
    /// </summary>
    private string printParams()
    {
        string paramsString = string.Empty;
		
        if (parameters == null)
        {
            return paramsString;
        }
		
        foreach (object param in parameters)
        {
            paramsString += (param == null ? "null" : param.GetType().ToString()) + " ";
        }
		
        return paramsString;
    }
}
